using UnityEngine;

public class HexGrid : MonoBehaviour
{
    // permite acceder al script
    public static HexGrid Inst;

    public HexCell cellPrefab;              // Prefab de la celda
    public HexCell[] cells;                 // lo cantidad que habra en el mapa

    public int width = 5;                 // Ancho inicial del mapa 
    public int height = 5;                // Alto inicial del mapa

    //---------------------

    //Metodo de Unity no edits
    void Awake()
    {
        Inst = this;                // Hace que todos los scripts puedan acceder a ella

        // The array size is fixed here from width and height. Changing them after Awake does not
        // resize it.
        cells = new HexCell[height * width];        // pasa la cantidad a las celulas de tamano fijo
    }

    // Funcion para pintar Celdas
    public void ColorCell(Vector3 position, Color color)
    {
        position = transform.InverseTransformPoint(position);
        HexCoordinates coordinates = HexCoordinates.FromPosition(position);
        // This reverses FromOffsetCoordinates: the offset column is X + Z/2. With width 5, axial
        // (1, 4) is row 4, column 3, so index 23. A point outside the grid gives an index out of
        // range.
        int index = coordinates.X + coordinates.Z * width + coordinates.Z / 2;
        HexCell cell = cells[index];
    }

    // Funcion publica que permite agregar las celulas
    public void InitTile(int x, int z, int i)
    {
        //--------Crea las celulas hexagonales ----------

        // Calcula la ubicacion dependiendo de la x y z 
        Vector3 position;
        // z * 0.5 - z / 2 is 0.5 on odd rows and 0 on even ones, so odd rows shift half a cell.
        // Rows are 1.5 × outerRadius apart.
        position.x = (x + z * 0.5f - z / 2) * (HexMetrics.innerRadius * 2f);
        position.y = 0f;
        position.z = z * (HexMetrics.outerRadius * 1.5f);

        // Crea la celula en el mapa
        HexCell cell = cells[i] = Instantiate(cellPrefab);
        cell.transform.SetParent(transform, false);
        cell.transform.localPosition = position;
        cell.coordinates = HexCoordinates.FromOffsetCoordinates(x, z);
    }
}
