using UnityEngine;

/// <summary>
/// Finely made for Maize and Wheat with a purpose of squishing underfoot
/// </summary>
public class CornCursh : MonoBehaviour
{
    public Animator MyANM;  //Found in inspector

    private void OnTriggerEnter(Collider other)
    {
        // Any collider entering sets the flag, and the first one to leave clears it even if others
        // are still inside.
        MyANM.SetBool("SteppingOver", true);
    }

    private void OnTriggerExit(Collider other)
    {
        MyANM.SetBool("SteppingOver", false);
    }
}
