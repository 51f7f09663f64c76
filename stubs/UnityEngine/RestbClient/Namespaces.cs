// Stand-in for the namespaces of the plug-ins that the scripts import but take nothing from.
namespace RestbClient { internal class Namespace { } }
namespace SsAdvantage { internal class Namespace { } }
namespace SsSerializableClass { internal class Namespace { } }
namespace CommonDefine { internal class Namespace { } }
