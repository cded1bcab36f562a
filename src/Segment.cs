/*
 * Forwards trigger contacts with cells to the bacterium this segment belongs to. Each physics step
 * of overlap calls EnterCell and leaving calls ExitCell. For a player bacterium, entering sets its
 * current cell and leaving clears it.
 */
using UnityEngine;

public class Segment : MonoBehaviour
{
    public BacteriaBase bacteria;
    public int index; // позиция в сегментированной структуре

    void OnTriggerEnter(Collider other)
    {
        Cell cell = other.GetComponent<Cell>();
        if (cell != null)
        {
            PlayerBacteria pb = bacteria as PlayerBacteria;
            if (pb != null)
            {
                pb.SetCurrentCell(cell);
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        Cell cell = other.GetComponent<Cell>();
        if (cell != null && bacteria != null)
        {
            // Runs on every physics step of the overlap, so EnterCell is called repeatedly for the
            // same cell.
            bacteria.EnterCell(cell);
        }
    }

    void OnTriggerExit(Collider other)
    {
        Cell cell = other.GetComponent<Cell>();
        if (cell != null && bacteria != null)
        {
            bacteria.ExitCell(cell);
            PlayerBacteria pb = bacteria as PlayerBacteria;
            if (pb != null)
            {
                // Any segment leaving the current cell clears it, even if other segments are still
                // inside it.
                pb.ClearCurrentCell(cell);
            }
        }
    }
}
