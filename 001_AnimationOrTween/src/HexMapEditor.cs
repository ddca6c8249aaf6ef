using UnityEngine;
using UnityEngine.EventSystems;

public class HexMapEditor : MonoBehaviour
{
    // Es los colores para las celdas
    public Color[] colors;

    // es el mapa hexagonal
    public HexGrid hexGrid;

    // Para alamacenar el color actual de la celda
    private Color activeColor;

    //--------------------

    void Awake()
    {
        // El color manual se asigna a la celda
        SelectColor(0);
    }

    // Metodo de Unity
    void Update()
    {
        // Si se pulsa el boton del mouse y el mouse no esta sobre la (GUI)
        if (Input.GetMouseButton(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            // entonces manejame las acciones
            HandleInput();
        }
    }

    // Lanza un rayo desde la camara del juego y pinta la celda alcanzada
    void HandleInput()
    {
        // Camera.main needs a camera tagged MainCamera; otherwise it is null.
        Ray inputRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(inputRay, out hit))
        {
            hexGrid.ColorCell(hit.point, activeColor);
        }
    }

    //Escoge el color actual y lo almacena en la variable
    public void SelectColor(int index)
    {
        // The index must lie within colors. Awake takes index 0, so the array needs at least one
        // entry.
        activeColor = colors[index];
    }
}
