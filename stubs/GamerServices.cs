// Stand-in: XNA 3.1 hatte den Namespace Microsoft.Xna.Framework.GamerServices, MonoGame nicht.
// Die Quellen binden ihn nur per using ein; nichts daraus wird aufgerufen.
namespace Microsoft.Xna.Framework.GamerServices
{
}
