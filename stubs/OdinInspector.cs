// Stand-in for the Sirenix.OdinInspector namespace (an editor add-on of Unity): the game's files name it
// and use nothing from it, so the namespace is empty.
namespace Sirenix.OdinInspector
{
}
