// Stand-in for the app framework, written from the project's calls: the container is the served
// Unity package; this namespace only keeps the files' `using Microsoft.Practices.Unity;` (a
// namespace needs one type to reach the app's assembly, hence the empty marker).
namespace Microsoft.Practices.Unity { internal static class NamespaceMarker { } }
