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
