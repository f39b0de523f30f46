// Project namespaces that src imports with `using` but whose folders hold nothing src names.
namespace Match3 { }
namespace Match3.Composition { }
namespace Dialogs { }
namespace Integration { }
namespace Assets.Scripts { }
namespace Assets.Scripts.Common { }
