// MoreGamesButton imports this namespace and uses nothing from it: the declaration only makes the
// import valid.
namespace TelriNex.Util
{
}
