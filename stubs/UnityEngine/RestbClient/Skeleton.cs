// Stand-in for the asset bundle download plug-in and the namespaces the scripts import.
namespace RestbClient { public class DownloadManager { } }
namespace SsAdvantage { internal class Namespace { } }
namespace SsSerializableClass { internal class Namespace { } }
namespace CommonDefine { internal class Namespace { } }
