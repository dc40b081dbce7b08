using s3;
using s4fgi;
using S4.Core.Data.Objects;
using BRASATRA.ObjectModel.Interfaces;
using System;

namespace Licensing
{
  /// <summary>
  /// Provides an observable for the origin of the <see cref="IDocumentState"/>.
  /// </summary>
  /// <seealso cref="Agents.DataObject" />
  /// <seealso cref="IRenderableSource" />
  class ProjectStateObserver : Agents.DataObject, IRenderableSource, Agents.IWorkItem
  {
    private readonly IDocumentState project;
    private readonly GuiFramework guiFramework;
    private Action heightChanged;

    /// <summary>
    /// Raises data-changed whenever the project reports that results were cleared, so that
    /// listeners read the origin again.
    /// </summary>
    public ProjectStateObserver(IDocumentState project, GuiFramework guiFramework)
      : base(DataObjectType.StandardObject)
    {
      ProjectStateObserver.Validate(project, guiFramework);

      this.project = project;
      this.guiFramework = guiFramework;

      this.project.PropertyChanged += OnProjectChanged;
      this.HeightChanged = () => Pause();
    }

    private void OnProjectChanged(object sender, ProjectChangedEventArgs2 e)
    {
      // Every other payload is ignored, so origin changes that arrive without a results-cleared
      // payload are not passed on.
      if (e.type == Access.ResultsCleared)
      {
        this.HeightChanged();
      }
    }

    /// <summary>
    /// Gets the origin of the project.
    /// </summary>
    /// <value>
    /// The origin.
    /// </value>
    public AirMedium Data
    {
      get
      {
        // The origin is read through Invoke on the GUI framework and not directly from the
        // project.
        return this.guiFramework.Invoke(() => this.GetOrigin());
      }
    }

    /// <summary>
    /// Gets or sets the action for invoking the changed event.
    /// </summary>
    /// <value>
    /// The changed action.
    /// </value>
    public Action HeightChanged
    {
      get { return heightChanged; }
      set { heightChanged = value; }
    }

    /// <summary>
    /// Validates the specified project.
    /// </summary>
    /// <param name="project">The project.</param>
    /// <param name="guiFramework">The GUI framework.</param>
    /// <exception cref="ArgumentNullException">
    /// project
    /// or
    /// guiFramework
    /// </exception>
    private static void Validate(IDocumentState project, GuiFramework guiFramework)
    {
      if (project == null)
      {
        throw new ArgumentNullException("project");
      }

      // The cast to object forces a reference comparison and skips any == operator that
      // GuiFramework defines.
      if ((object)guiFramework == null)
      {
        throw new ArgumentNullException("guiFramework");
      }
    }

    /// <summary>
    /// Gets the origin of the project as <see cref="Interval"/>.
    /// </summary>
    /// <returns></returns>
    private AirMedium GetOrigin()
    {
      return this.project.OriginContext;
    }
  }
}
