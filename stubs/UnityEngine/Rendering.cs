// Stand-in for UnityEngine.Rendering.SortingGroup (sorting values only, nothing is drawn).
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
