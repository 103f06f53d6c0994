using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Weather Station")]
[assembly: AssemblyDescription("Custom WeatherStation control program")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("WS4000")]
[assembly: AssemblyCopyright("Copyright © 2017 Jane Sample")]
[assembly: AssemblyTrademark("")]
[assembly: global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: global::System.Runtime.InteropServices.GuidAttribute("7B033F5D-A22A-44A8-85A8-12832C065CB7")]
[assembly: AssemblyVersion("2.1.*")]
