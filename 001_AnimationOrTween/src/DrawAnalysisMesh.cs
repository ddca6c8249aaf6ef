/*
 * Draws a seven-spoke radar mesh from child transforms: Awake lays the children out as spokes
 * around child 0, then DrawValue slides each outer vertex along its spoke by value/255 and
 * MeshDraw rebuilds the mesh.
 */
using UnityEngine;

public class DrawAnalysisMesh : MonoBehaviour
{


    public Vector3[] Vertices;
    public Vector2[] UV;
    public int[] Triangles;

    public Material mat;
    public Transform[] Points;

    bool once = false;

    void Awake()
    {
        gameObject.layer = LayerMask.NameToLayer("3DUILayer");
        Points = new Transform[transform.childCount];

        for (int i = 0; i < Points.Length; i++)
        {
            Points[i] = transform.GetChild(i);
        }

        float Angle = 360 / 7f;

        // Child 0 stays as the centre; each other child turns by i × 360/7 degrees and then moves
        // 100 units along its own rotated forward axis, so child 2 ends up near 102.86 degrees.
        for (int i = 1; i < Points.Length; i++)
        {

            Points[i].Rotate(0, Angle * i, 0);
            Points[i].Translate(0, 0, 100);
        }

        UV = new Vector2[]
       {
            new Vector2(0,256),
            new Vector2(256,256),
            new Vector2(256,0),
            new Vector2(0,0)
       };

        // Seven triangles fan out from vertex 0, each joining two neighbouring spokes, and the
        // final 0,7,1 closes the ring.
        Triangles = new int[] { 0, 1, 2, 0, 2, 3,0,3,4,0,4,5,0,5,6,0,6,7,0,7,1 };

        Vertices = new Vector3[Points.Length];

        gameObject.AddComponent<MeshFilter>();

        float[] a = new float[] { 127.5f, 255, 255, 255, 255, 255, 255 };
        DrawValue(a);
    }
    public void DrawValue(float[] value)
    {

        Vertices[0] = Points[0].position;
        for (int i = 1; i < 8; i++)
        {
            float dis = Vector3.Distance(Points[0].position, Points[i].position);

            // A value of 0 keeps the vertex at the centre, 255 puts it on the spoke tip, and 127.5
            // lands halfway.
            Vertices[i] = Vector3.MoveTowards(Points[0].position, Points[i].position, dis / 255f * value[i - 1]);
        }

        MeshDraw();
    }

    void MeshDraw()
    {
        // A new Mesh is created on every call and replaces the filter's current mesh.
        Mesh mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = mesh;

        mesh.vertices = Vertices;
        mesh.triangles = Triangles;

    }



}
