// Namespaces that files import without using a type from them.
namespace BeldeVia.Training.UI.Interfaces { }
namespace BeldeVia.UI.Interfaces { }
namespace BeldeVia.Training.UI.Windows { }
namespace BeldeVia.Training.UI.Converters { }
namespace BeldeVia.Training.UI.Annotations { }
namespace BeldeVia.Training.UI.ViewModels.Warning { }
namespace BeldeVia.Training.IO { }
