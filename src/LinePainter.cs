/*
 * Draws lines as child objects, each with its own LineRenderer, and steps a shared counter after
 * each line so successive lines sit at decreasing local z and use different shaders.
 */
using UnityEngine;

public class LinePainter : MonoBehaviour
{
    int __index = 0;

	void Start ()
	{
    }

    public void DrawHorizontalLine(Vector3 src, Vector3 dst, float width)
    {
        GameObject child = new GameObject("Child");
        child.transform.SetParent(transform);
        // The child sits at z equal to the current __index, so the first line is at 0, the second
        // at -1, and so on.
        child.transform.localPosition = MakePosition();
        child.transform.localScale = Vector3.one;

        LineRenderer lr = MakeLineRenderer(child);
        lr.startWidth = width;
        lr.endWidth = width;
        lr.SetPosition(0, src);
        lr.SetPosition(1, dst);

        // Decremented only after the material is made, so the first line uses index 0 and the
        // unlit shader.
        __index--;
    }

    private Vector3 MakePosition()
    {
        return new Vector3(0, 0, __index);
    }

    LineRenderer MakeLineRenderer(GameObject target)
    {
        LineRenderer lr = target.AddComponent<LineRenderer>();
        lr.material = MakeMaterial();
        lr.SetColors(Color.black, Color.white);
        lr.SetVertexCount(2);
        // Local space makes src and dst relative to the child, which carries the z offset.
        lr.useWorldSpace = false;
        return lr;
    }

    Material MakeMaterial()
    {
        string shader = string.Empty;
        // The three shaders take turns: indexes 0, -1 and -2, then -3, -4 and -5 again, and so on.
        switch (__index % 3)
        {
            case 0:
                shader = "Mobile/Unlit (Supports Lightmap)";
                break;
            case -1:
                shader = "Mobile/Diffuse";
                break;
            case -2:
                shader = "Mobile/VertexLit";
                break;
        }

        return new Material(Shader.Find(shader));
    }
}
