using System.Reflection;
using System.Runtime.CompilerServices;

//
// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
//
[assembly: AssemblyTitle("ALSAZO")]
[assembly: AssemblyDescription("Fast Complex Math")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Braronex Informatik")]
[assembly: AssemblyProduct("Math")]
[assembly: AssemblyCopyright("Copyright © 2011-2015 Braronex Informatik")]
[assembly: AssemblyTrademark("Math")]
[assembly: AssemblyCulture("")]

//
// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
// You can specify all the values or you can default the Revision and Build Numbers 
// by using the '*' as shown below:
[assembly: AssemblyVersion("1.3.5.129")]
[assembly: AssemblyFileVersion("1.3.5.129")]
