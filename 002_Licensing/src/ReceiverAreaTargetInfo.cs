/*
 * Holds the optimizer target settings of one receiver area and stores them under short keys in a
 * data store. The settings are area type, weight, levels, decrease mode, channel group list and
 * name. Setters raise PropertyChanged only on a real change, and decibel values are compared by
 * Level. Load accepts two key layouts, chosen by whether RTLdB exists. Save writes the keys of
 * both layouts, so either branch of Load finds its values. RegisterType hooks the private
 * constructor into the store's factory.
 */
using System.Collections.Generic;
using System.ComponentModel;
using S4.Core;
using BRASATRA.ObjectModel.Interfaces;
using Signals;
using System.Numerics;
using BRASATRA.Focus.GUI.Interfaces;
namespace Licensing
{
internal class ReceiverAreaTargetInfo : IReceiverAreaTargetInfo, s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter
{
/// <summary>
/// Each key is appended to the KeyPath given to Load and Save. NA, EX, RTL and LFO form the layout
/// that Load reads when RTLdB is absent.
/// </summary>
private const string AreaTypeKey = "AT";
private const string NonAudienceKey = "NA";
private const string ExcludedKey = "EX";
private const string WeightKey = "W";
private const string RelativeTargetLevelKey = "RTL";
private const string LevelFallOffKey = "LFO";
private const string RelativeTargetLevelDbKey = "RTLdB";
private const string LevelDecreasePerDoublingDistanceDbKey = "LDDDdB";
private const string LevelDecreaseFromFrontToBackKey = "LDFB";
private const string LevelDecreaseModeKey = "LDM";
private const string CoherentChannelGroupAssignKey = "CCG";
private const string NameKey = "N";
private AreaType areaType;
private double weight;
private DecibelLevel relativeTargetLevel = new DecibelLevel(0d);
private DecibelLevel levelDecreasePerDoublingDistance = new DecibelLevel(0d);
private DecibelLevel levelDecreaseFromFrontToBack = new DecibelLevel(0d);
private LevelDecreaseMode levelDecreaseMode;
/// <summary>
/// Callers only ever see or hand in copies, because both the getter and the setter of
/// CoherentChannelGroupAssign copy the list.
/// </summary>
private List<double> coherentChannelGroupAssign;
private string name;
/// <summary>
/// The copy constructor does not assign the id, so every instance, copies included, gets its own
/// new ObjectId.
/// </summary>
private readonly ObjectId id = new ObjectId();
private static readonly string modelTypeName = "TELVETIX.Focus2.Model.Optimizer.ReceiverAreaTargetInfo";
private static readonly s4lo.FormatVersion modelTypeVersion = new s4lo.FormatVersion(1, 1);
/// <summary>
/// Called only by CreateInstance. The fields keep their initial values, and the channel group list
/// stays null until Load sets it.
/// </summary>
private ReceiverAreaTargetInfo() {
}

public ReceiverAreaTargetInfo(string name)
{
this.name = name;
// SetDefaults goes through the property setters, but no handler can be subscribed yet, so the
// events it raises reach nobody.
SetDefaults();
}

/// <summary>
/// Copies every setting except the id. The DecibelLevel values are assigned as they are, and the
/// channel group list is copied again on top of the getter's copy.
/// </summary>
public ReceiverAreaTargetInfo(ReceiverAreaTargetInfo other)
{
name = other.name;
areaType = other.areaType;
weight = other.weight;
relativeTargetLevel = other.relativeTargetLevel;
levelDecreasePerDoublingDistance = other.levelDecreasePerDoublingDistance;
levelDecreaseFromFrontToBack = other.levelDecreaseFromFrontToBack;
levelDecreaseMode = other.levelDecreaseMode;
coherentChannelGroupAssign = new List<double>(other.CoherentChannelGroupAssign);
}

public AreaType AreaType
{
get
{
return areaType;
}
set
{
if (areaType != value)
{
areaType = value;
RaisePropertyChanged("AreaType");
}
}
}

public double Weight
{
get
{
return weight;
}
set
{
if (weight != value)
{
weight = value;
RaisePropertyChanged("Weight");
}
}
}

public DecibelLevel RelativeTargetLevel
{
get
{
return relativeTargetLevel;
}
set
{
// Only Level is compared, so assigning a DecibelLevel with the same Level keeps the old object and
// raises nothing.
if (relativeTargetLevel.Level != value.Level)
{
relativeTargetLevel = value;
RaisePropertyChanged("RelativeTargetLevel");
}
}
}

public DecibelLevel LevelDecreasePerDoublingDistance
{
get
{
return levelDecreasePerDoublingDistance;
}
set
{
if (levelDecreasePerDoublingDistance.Level != value.Level)
{
levelDecreasePerDoublingDistance = value;
RaisePropertyChanged("LevelDecreasePerDoublingDistance");
}
}
}

public DecibelLevel LevelDecreaseFromFrontToBack
{
get
{
return levelDecreaseFromFrontToBack;
}
set
{
if (levelDecreaseFromFrontToBack.Level != value.Level)
{
levelDecreaseFromFrontToBack = value;
RaisePropertyChanged("LevelDecreaseFromFrontToBack");
}
}
}

public LevelDecreaseMode LevelDecreaseMode
{
get
{
return levelDecreaseMode;
}
set
{
if (levelDecreaseMode != value)
{
levelDecreaseMode = value;
RaisePropertyChanged("LevelDecreaseMode");
}
}
}

public IList<double> CoherentChannelGroupAssign
{
get
{
return new List<double>(coherentChannelGroupAssign);
}
set
{
// This is a reference comparison: any different list instance counts as a change, even one with
// equal contents, and raises PropertyChanged.
if (coherentChannelGroupAssign != value)
{
coherentChannelGroupAssign = new List<double>(value);
RaisePropertyChanged("CoherentChannelGroupAssign");
}
}
}

public string Name
{
get
{
return name;
}
// Unlike the other settings, setting Name raises no PropertyChanged.
set
{
name = value;
}
}

public ObjectId Id
{
get
{
return id;
}
}

public string SerializationName
{
get
{
return modelTypeName;
}
}

public s4lo.FormatVersion Descriptor
{
get
{
return modelTypeVersion;
}
}
public event PropertyChangedEventHandler PropertyChanged;
public void RaisePropertyChanged(string propertyName)
{
// Copying the handler to a local keeps the null check and the call on the same delegate, even if
// subscribers leave between them.
PropertyChangedEventHandler handler = PropertyChanged;
if (handler != null)
handler(this, new PropertyChangedEventArgs(propertyName));
}

/// <summary>
/// Raises PropertyChanged for every setting that reports changes, without changing any value.
/// </summary>
public void RaiseAllPropertiesChanged()
{
RaisePropertyChanged("AreaType");
RaisePropertyChanged("Weight");
RaisePropertyChanged("RelativeTargetLevel");
RaisePropertyChanged("LevelDecreasePerDoublingDistance");
RaisePropertyChanged("LevelDecreaseFromFrontToBack");
RaisePropertyChanged("LevelDecreaseMode");
RaisePropertyChanged("CoherentChannelGroupAssign");
}

public void Load(s4lo.IDataStore data, s4lo.KeyPath key, s4lo.LoadState context)
{
int storedAreaType;
int storedMode;
// With RTLdB present, the area type is read as an integer that defaults to 0. Otherwise the flags
// decide, with NonAudience taking priority over Excluded: for example, NA false and EX true gives
// Excluded, and both false gives Audience.
if (s4lo.ColorServices.Contains(data, key + RelativeTargetLevelDbKey))
{
data.Read(key + AreaTypeKey, out storedAreaType, 0);
areaType = (AreaType)storedAreaType;
}
else
{
bool isNonAudience;
bool isExcluded;
data.Read(key + NonAudienceKey, out isNonAudience, false);
data.Read(key + ExcludedKey, out isExcluded, false);
if (isNonAudience)
areaType = AreaType.NonAudience;
else if (isExcluded)
areaType = AreaType.Excluded;
else
areaType = AreaType.Audience;
}

// Weight defaults to 1 when the key is missing, which matches SetDefaults.
data.Read(key + WeightKey, out weight, 1d);
if (s4lo.ColorServices.Contains(data, key + RelativeTargetLevelDbKey))
{
data.ReadObject(key + RelativeTargetLevelDbKey, out relativeTargetLevel, new DecibelLevel(0d));
data.ReadObject(key + LevelDecreasePerDoublingDistanceDbKey, out levelDecreasePerDoublingDistance, new DecibelLevel(0d));
}
else
{
double storedTargetLevel;
double storedFallOff;
data.Read(key + RelativeTargetLevelKey, out storedTargetLevel, 0d);
data.Read(key + LevelFallOffKey, out storedFallOff, 0d);
// In this layout the levels are plain doubles that default to 0 and are wrapped into DecibelLevel
// values.
relativeTargetLevel =
new DecibelLevel(storedTargetLevel);
levelDecreasePerDoublingDistance =
new DecibelLevel(storedFallOff);
}

// LDFB and LDM have no second form and are read the same way in both layouts.
data.ReadObject(key + LevelDecreaseFromFrontToBackKey, out levelDecreaseFromFrontToBack, new DecibelLevel(0d));
data.Read(key + LevelDecreaseModeKey, out storedMode, 0);
levelDecreaseMode = (LevelDecreaseMode)storedMode;
// A new list is passed to Read, so loading always replaces the previous list instance.
coherentChannelGroupAssign = new List<double>();
data.Read(key + CoherentChannelGroupAssignKey, coherentChannelGroupAssign, new List<double>());
data.Read(key + NameKey, out name, "");
}

public void Save(s4lo.IDataStore data, s4lo.KeyPath key, s4lo.SaveState writer)
{
// AreaType is written both as its integer and as the two flags it maps to, and both levels are
// written as objects and as plain doubles.
data.Write(key + AreaTypeKey, (int)areaType);
data.Write(key + NonAudienceKey, areaType == AreaType.NonAudience);
data.Write(key + ExcludedKey, areaType == AreaType.Excluded);
data.Write(key + WeightKey, weight);
data.WriteObject(key + RelativeTargetLevelDbKey, relativeTargetLevel);
data.WriteObject(key + LevelDecreasePerDoublingDistanceDbKey, levelDecreasePerDoublingDistance);
data.Write(key + RelativeTargetLevelKey, relativeTargetLevel.Level);
data.Write(key + LevelFallOffKey, levelDecreasePerDoublingDistance.Level);
data.WriteObject(key + LevelDecreaseFromFrontToBackKey, levelDecreaseFromFrontToBack);
data.Write(key + LevelDecreaseModeKey, (int)levelDecreaseMode);
data.Write(key + CoherentChannelGroupAssignKey, coherentChannelGroupAssign);
data.Write(key + NameKey, name);
}

private void SetDefaults()
{
// Defaults are Audience, weight 1, all decibel values 0, the per-doubling-distance mode, and a
// channel group list holding a single 1.
AreaType =
AreaType.Audience;
Weight = 1d;
RelativeTargetLevel = new DecibelLevel(0d);
LevelDecreasePerDoublingDistance = new DecibelLevel(0d);
LevelDecreaseFromFrontToBack = new DecibelLevel(0d);
LevelDecreaseMode =
LevelDecreaseMode.PerDoublingDistance;
CoherentChannelGroupAssign = new List<double>()
{
1d
};
}

internal static void RegisterType()
{
// Registers the type name and format version 1.1 with CreateInstance as the factory, which builds
// the empty instance that Load then fills.
s4lo.ColorServices.Register(modelTypeName, modelTypeVersion, new s4lo.ColorFactoryDelegate(CreateInstance));
}

private static s4lo.IPersistable CreateInstance()
{
return new ReceiverAreaTargetInfo();
}
}
}
