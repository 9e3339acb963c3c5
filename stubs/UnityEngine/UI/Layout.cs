// Engine stand-in: layout components as enabled flags only (no layout is computed).
namespace UnityEngine.UI
{
    public abstract partial class LayoutGroup : UnityEngine.EventSystems.UIBehaviour { }
    public partial class LayoutElement : UnityEngine.EventSystems.UIBehaviour { }
}
