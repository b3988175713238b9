// Stand-in for outside namespaces of unknown origin that src/ imports but never uses: each is declared with a placeholder so the usings resolve.
namespace Windows { internal static class WindowsPlaceholder { } }

namespace RENLATIX_RTS_Functions { internal static class RenlatixPlaceholder { } }

namespace Fun_Unity_Functions { internal static class FunUnityPlaceholder { } }
