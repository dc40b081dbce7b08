using System;
using System.Collections.Generic;
using System.Numerics;

namespace BRASATRA.SoundSources.DllInterfaceTypes
{
	/// <summary>
	/// Interface to define a signal network in the renderer interface. It is the responsibility of the
	/// class realizing this interface to manage any underlying service instances.
	/// </summary>
	public interface ISignalNetwork
	{
		/// <summary>
		/// Gets the input channels of the renderer.
		/// </summary>
		/// <value>The input channels.</value>
		IList<IInputChannel> InputChannels { get; }

		/// <summary>
		/// Event, which notifies about a change in the input channels
		/// </summary>
		event Action InputChannelsChanged;
	}

	/// <summary>
	/// Interface to define an input channel in the renderer interface.
	/// </summary>
	public interface IInputChannel
	{
		/// <summary>
		/// Gets the name of the input, which will be used for representation
		/// </summary>
		/// <value>The name of the input.</value>
		string Name { get; }

		/// <summary>
		/// Gets the ID of the input channel
		/// </summary>
		/// <value>The ID of th input channel.</value>
		ulong SoundSourceInputId { get; }

		/// <summary>
		/// Gets the gain of the input channel 
		/// </summary>
		/// <value>The gain of the input channel</value>
		IGain Gain { get; }

		/// <summary>
		/// Gets the filter of the input channel 
		/// </summary>
		/// <value>The filter of the input channel</value>
		IFilter Filter { get; }

		/// <summary>
		/// Gets the delay of the input channel 
		/// </summary>
		/// <value>The delay of the input channel</value>
		IDelay Delay { get; }
	}

	/// <summary>
	/// Interface to define a filter for an input channel in the renderer interface, that has a freuency response
	/// in discrete frequency levels. This can be used e.g. for a FIR-Filter that has a constant filter time, 
	/// which has values that are columns of a matrix together determining the filter taps and represents the filter 
	/// sustem in its frequency response.
	/// </summary>
	public interface IFilter
	{
		/// <summary>
		/// Returns whether a proper filter system is set or if the values should be just ignored by the renderer
		/// </summary>
		bool Available { get; }

		/// <summary>
		/// Contains all values of the filter in its discrete frequency levels 
		/// </summary>
		/// <value>Values of the filter</value>
		IList<IFilterValue> Values { get; set; }

		/// <summary>
		/// Event, which notifies about a change in the filter values
		/// </summary>
		event Action ValuesChanged;
	}

	/// <summary>
	/// Interface to define a filter value at one discrete frequency level
	/// </summary>
	public interface IFilterValue
	{
		/// <summary>
		/// Contains the concrete value of the filter at the specific discrete frequency level
		/// </summary>
		Complex Value { get; }

		/// <summary>
		/// Contains the discrete frequency level, at which the value is defined
		/// </summary>
		double FrequencyHz { get; }
	}

	/// <summary>
	/// Interface to define a delay for an input channel in the renderer interface.
	/// </summary>
	public interface IDelay
	{
		/// <summary>
		/// Returns whether a delay is set, otherwise the value should be ignored by the renderer
		/// </summary>
		bool Available { get; }

		/// <summary>
		/// Gets the delay value in seconds
		/// </summary>
		/// <value>The delay value</value>
		double Value { get; set; }

		/// <summary>
		/// Event, that notifies about a change in the delay value
		/// </summary>
		event Action ValueChanged;
	}

	/// <summary>
	/// Interface to define a gain for an input channel in the renderer interface.
	/// </summary>
	public interface IGain
	{
		/// <summary>
		/// Returns whether a gain is set or the value has to ignored by the renderer (usually equal as a unity gain)
		/// </summary>
		bool Available { get; }

		/// <summary>
		/// Gets the gain value, where 1 evaluates to unity gain.
		/// </summary>
		/// <value>The gain value</value>
		double Value { get; set; }

		/// <summary>
		/// Event, that notifies about a change of the gain value
		/// </summary>
		event Action ValueChanged;
	}



	/// <summary>
	/// Write-only: the host hands over the network, and the implementer cannot be asked for it back
	/// through this interface.
	/// </summary>
	public interface ISignalNetworkController
	{
		/// <summary>
		/// Implementers must keep this reference in order to read channels or listen to
		/// InputChannelsChanged.
		/// </summary>
		ISignalNetwork SignalNetwork { set; }
	}

	/// <summary>
	/// Interface to define an optimizer that can export or transmit its current filters.
	/// </summary>
	public interface IOptimizerWithFilterExport : IOptimizer
	{
		/// <summary>
		/// Event, which requests an export of the current filters
		/// </summary>
		event Action ExportCurrentFilters;

		/// <summary>
		/// Event, which requests a transmission of the current filters
		/// </summary>
		event Action TransmitCurrentFilters;

		/// <summary>
		/// Gets or sets whether the filter export is enabled
		/// </summary>
		bool EnableFilterExport { get; set; }

		/// <summary>
		/// Gets the unique identifiers of the preferred virtual DSP models
		/// </summary>
		IEnumerable<string> PreferredVirtualDSPModelUniqueIdentifier { get; }

		/// <summary>
		/// Gets the identifiers of the preferred export formats
		/// </summary>
		IEnumerable<string> PreferredExportFormatIdentifier { get; }
	}

	/// <summary>
	/// Defines the handling of the splay angle a renderer can follow. Note that one renderer can focus on one
	/// angle hanlding, but, there might be extended versions of the renderers that provide more than one handling
	/// type and therefore this could change during run-time.
	/// Note that the splay angle definition is arbitrary for the user, it can be shown as decimal number, e.g. 60°,
	/// or as radiant number, e.g. PI/6, or simply as degree, e.g. 23° 15 min 43 sec.
	/// </summary>
	public enum TiltAngleHandling
	{
		/// <summary>
		/// The splay box's angles are always fixed as configured by system integrator
		/// </summary>
		AlwaysFixed,

		/// <summary>
		/// The splay box's angles are always adjusted as configured by the system integrator
		/// </summary>
		AlwaysAdjusted,

		/// <summary>
		/// The splay box's angles are initially set in accordance with the system integrator's configuration,
		/// but can be modified in Offline Analysis, thereby by-passing the system integrator's configuration
		/// anymore.
		/// </summary>
		SwitchableDefaultFixed,

		/// <summary>
		/// The splay box's angles are initially set in accordance with the system integrator's configuration,
		/// but can be reset by the user in Offline Analysis, thereby by-passing the system integrator's configuration
		/// anymore.
		/// </summary>
		SwitchabelDefaultAdjusted,
		Fixed,
		Mechanical,
		GroundShared,
		ControlCableLength
	}

	/// <summary>
	/// Interface to vizalize a splayable loudspeaker system
	/// </summary>
	public interface ISplayableSystem
	{
		/// <summary>
		/// The roots of the splay box hierarchy. Note, that the tilt box hierarchy is not in a tree structure
		/// and therefore has more than one root node.
		/// </summary>
		IList<ISplayBox> FirstBoxes { get; }

		/// <summary>
		/// The position of the splayable loudspeaker system in the coordinate system used for the application
		/// </summary>
		Vector3 Position { get; }

		/// <summary>
		/// The orientation of the splayable loudspeaker system in the coordinate system used for the application
		/// </summary>
		Orientation Orientation { get; }

		/// <summary>
		/// The allowed rotation axis for tilting of the splayable loudspeaker system expressed in the coordinate
		/// system of the application (not the drawed coordinate system!)
		/// </summary>
		Vector3 AllowedRotationAxis { get; }

		/// <summary>
		/// Intructs the tilt system to rotate the system by the given angle about the AllowedRotationAxis. 
		/// Note that the Orientation is to be updated after this operation.
		/// </summary>
		/// <param name="angle">The angle.</param>
		void Rotate(double angle);

		/// <summary>
		/// Refreshes the system to rotate all tilt boxes by their rotation index in accordance with their order given
		/// by the tilt system manager.
		/// </summary>
		void RefreshSystem();

		/// <summary>
		/// Gets the tilt angle handling supported by the component.
		/// </summary>
		/// <value>The tilt angle handling.</value>
		TiltAngleHandling TiltHandling { get; }
	}

	/// <summary>
	/// Interface to visualize the geometry configuration of a single splay box in a splayable loudspeaker system.
	/// </summary>
	public interface ISplayBox
	{
		/// <summary>
		/// Gets a value indicating whether the splay box has a source (true) or not (false)
		/// </summary>
		bool HasSource { get; }

		/// <summary>
		/// Gets the acoustic axis of the splay box's source.
		/// </summary>
		/// <value>The acoustic axis.</value>
		Vector3 AcousticAxis { get; }

		/// <summary>
		/// Gets the acoustic center of the splay box's source.
		/// </summary>
		/// <value>The acoustic center.</value>
		Vector3 AcousticCenter { get; }

		/// <summary>
		/// Gets the position of the splay box expressed relative to the next lower splay box in the coordinate system
		/// applied in the application, i.e. expressed in the coordinate-system of the Next box.
		/// </summary>
		/// <value>The position.</value>
		Vector3 Position { get; }

		/// <summary>
		/// Gets the orientation of the splay box. If the box is hanging down, the orientation is set relative 
		/// to its Next box in the chain, that already has an orientation assigned. If a splay box is sitting on 
		/// another box, the box sittin on the other has an orientation with unity rotation.
		/// </summary>
		/// <value>The orientation.</value>
		Orientation Orientation { get; }

		/// <summary>
		/// Gets the rotation axis of the splay box to which other boxes are attached or on which this box can be rotated.
		/// </summary>
		/// <value>The rotation axis.</value>
		Vector3 RotationAxis { get; }

		/// <summary>
		/// Gets the allowed rotation angles for aligning this box.
		/// </summary>
		/// <value>The allowed rotation angles in rad</value>
		IList<double> AllowedRotationAngles { get; }

		/// <summary>
		/// Gets or sets the index showing which element in AllowedRotationAngles shall be applied
		/// </summary>
		/// <value>The index for rotation</value>
		int RotationIndex { get; set; }

		/// <summary>
		/// Gets the next splay box. A splay box is always rotated according to its RotationIndex around its 
		/// RotationAxis becoming then supported by the next splay box in the chain if it is hanging down or 
		/// supporting, if it is sitting on another box. 
		/// </summary>
		/// <value>The next.</value>
		ISplayBox Next { get; }

		/// <summary>
		/// Gets the label of the splay box, i.e. the text to be shown above the box when the splay box is used in an
		/// application with the graphics type DrawingGeometry.
		/// </summary>
		/// <value>The label.</value>
		string Label { get; }

	}

}
