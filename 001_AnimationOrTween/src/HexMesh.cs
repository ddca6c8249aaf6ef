using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class HexMesh : MonoBehaviour
{
    // Mesh Hexagonal
    Mesh hexMesh;

    List<Vector3> vertices;
    List<Color> colors;
    List<int> triangles;

    // TIpo de collider
    MeshCollider meshCollider;

    // Metodo de unity
    void Awake()
    {
        GetComponent<MeshFilter>().mesh = hexMesh = new Mesh();
        // The collider is added at runtime, so the object does not need one in advance.
        meshCollider = gameObject.AddComponent<MeshCollider>();
        hexMesh.name = "Hex Mesh";

        // agrega los factores para luego dibujar un triangulo (formado por 3 vertices) para crear un jexagono
        vertices = new List<Vector3>();
        colors = new List<Color>();
        triangles = new List<int>();
    }

    // Agrega triangulos (Factores base para poder dibujar el jexagono)
    void AddTriangle(Vector3 v1, Vector3 v2, Vector3 v3)
    {
        // Every triangle gets three new vertices, with none shared. vertexIndex is the count
        // before they are added.
        int vertexIndex = vertices.Count;
        vertices.Add(v1);
        vertices.Add(v2);
        vertices.Add(v3);
        triangles.Add(vertexIndex);
        triangles.Add(vertexIndex + 1);
        triangles.Add(vertexIndex + 2);
    }

    // Agrega color a la celda
    void AddTriangleColor(Color color)
{
        // Call this once per AddTriangle, in the same order, so colors stay aligned with vertices.
        colors.Add(color);
        colors.Add(color);
        colors.Add(color);
    }
}
