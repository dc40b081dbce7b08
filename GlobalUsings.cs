// Namespaces that the parts call under other names, joined once for the whole program (see ../shared/CONVENTIONS.md).
global using EventRunner = S4.Core;
global using s4co = S4.Core;
global using esbb = Persistence2;
global using s4ob = S4.Core.Data.Objects;
global using Units2 = Persistence2;
global using s4dr = Highlighting;
global using Validation = Geometry;
global using s4ut = Geometry;
global using s4ge = Geometry;
global using Paths = Geometry;
global using s4gwe = S4.GUI.WinForms.ExtendedControls;
global using s4gi = FileDialogs;
global using ALSAZO = S3;
global using s4si = Signals;
global using s4sin = ProcessorArrays;
global using s4siso = S4.SignalNetwork.Objects.Interfaces;
global using s4fs = FileBundles;
global using s4fm = BRASATRA.Focus.Model;
global using ArgumentChecks = Geometry.ArgumentGuard; // 013 calls 014's ArgumentGuard by this name
global using Canvas2D = s4dtd;
global using ThemeManager = s4dti.ThemeManager; // 002 calls the theme manager unqualified (Startup, MainForm and others)
global using ConnectorSource = Geometry.PositionOrientation2; // 002's name of 014's pose (041's RigidTransform)
global using Bounds = Geometry.PlaneWithCoordinateSystem; // 002's name of 014's plane with axes (041's Frame)
global using DataCursor = Geometry.Plane; // 002's name of 014's plane (041's OrientedFrame)
global using s4gvm = Equalizer.Model;
global using s4rep = S4.Report; // 002's name of the report engine (lib/S4.Report)
global using s4synui = App.Ui; // 002's name of the library browser's models (046, 047)
global using s4syui = BRASATRA.Sync.UI.Interfaces; // 002's name of the library browser's view interfaces
global using DialogService = FileDialogs.MessageBoxFactoryBase; // 002's name of the message-box factory (kqij = CreateMessageBox)
global using FileDialogFactory = FileDialogs.SaveFileFactoryBase; // 002's name of the save-dialog factory (ytpn = CreateSaveFileDialog)
global using DialogFactory = FileDialogs.DialogFactoryBase; // 002's name of the dialog factory (032's s4gwi.DialogFactory builds it)
global using FolderDialogFactory = FileDialogs.SettingsFactoryBase; // 002's name of the folder-dialog factory
global using IFolderDialog = FileDialogs.FolderDialogBase; // 002's name of the folder dialog
global using MessageDialog = FileDialogs.MessageBoxDialogBase; // 002's name of the message box (ekpw Icon, ekpv Buttons)
global using MessageIcon = FileDialogs.MessageIconKind; // 002's name of a message box icon (Error = Critical)
global using MessageButtons = FileDialogs.MessageButtonsKind; // 002's name of a message box's buttons
global using s4fsg = SpeakerProfiles; // 002's name of 026, the GLL format spec (its tmke is IFlagProvider: xjpr FlagName, tdqz CreateFlag)
