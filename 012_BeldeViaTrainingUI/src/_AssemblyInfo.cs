using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;

[assembly: InternalsVisibleTo("BeldeVia.Training.UI_Tests")]


[assembly: AssemblyVersion(BeldeVia.Common.AssemblyVersion.Version)]
[assembly: AssemblyFileVersion(BeldeVia.Common.AssemblyVersion.Version)]
