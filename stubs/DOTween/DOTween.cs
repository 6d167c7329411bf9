// Stands in for the DOTween library: only its namespace, which six files of src import without using anything.
namespace DG.Tweening
{
    internal class Placeholder
    {
    }
}
