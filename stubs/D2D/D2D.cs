// Stand-in for the D2D effects plug-in: UIGamePanel imports the namespace and uses nothing in it.
namespace D2D
{
    public interface ID2DEffect { }
}
