// Namespaces the game's files import but take no types from.
namespace NetMsg { internal class Namespace { } }
namespace AF { internal class Namespace { } }
namespace AF.Sounds { internal class Namespace { } }
namespace AF.OutGame { internal class Namespace { } }
namespace AF.InGame { internal class Namespace { } }
namespace Cross { internal class Namespace { } }
namespace GameUtils { internal class Namespace { } }
namespace AssemblyCSharp { internal class Namespace { } }
namespace AFNetwork { internal class Namespace { } }
