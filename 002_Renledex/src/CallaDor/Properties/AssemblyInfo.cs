using System.Reflection;

[assembly: AssemblyTitle("CallaDor")]
[assembly: AssemblyProduct("CallaDor")]
[assembly: AssemblyCompany("Renledex Software")]
[assembly: AssemblyCopyright("Copyright © 2018 Renledex Software")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
