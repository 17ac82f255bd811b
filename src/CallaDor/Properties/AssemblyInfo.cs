using System.Reflection;

[assembly: AssemblyTitle("CallaDor")]
[assembly: AssemblyProduct("CallaDor")]
[assembly: AssemblyCompany("Renledex Software")]
[assembly: AssemblyCopyright("Copyright © 2018 Renledex Software")]
// The file layouts this build writes are those its readers take as version 1.2 (Concrete, StaticEntity).
[assembly: AssemblyVersion("1.2.0.0")]
[assembly: AssemblyFileVersion("1.2.0.0")]
