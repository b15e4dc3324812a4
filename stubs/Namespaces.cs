/*
 * Stand-in of the host program: namespaces that the plug-in names in a using directive but of which
 * it calls nothing. A namespace exists in a library only through a type, so each holds one.
 */
namespace DD.SysDev.Device { internal class NamespaceAnchor { } }
namespace MBDeviceModel { internal class NamespaceAnchor { } }
namespace ParametersManager.Valorizations.Model.Device { internal class NamespaceAnchor { } }
namespace ParametersManager.Valorizations.ParameterGroup { internal class NamespaceAnchor { } }
namespace ParametersManager.Descriptors.DataTypes.Scalar.Limits { internal class NamespaceAnchor { } }
namespace ParametersManager.Descriptors.DataTypes.Strings { internal class NamespaceAnchor { } }
namespace ATV32Interpreter.ATV32ParametersManager { internal class NamespaceAnchor { } }
