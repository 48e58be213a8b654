/*
 * Each frame sets the Animator float "Holy" to 1 while HolyWings is active in the hierarchy, and
 * to 0 otherwise.
 */
using UnityEngine;

public class SetFloatyStyle : MonoBehaviour
{
    public GameObject HolyWings;
    public GameObject UnHolyWings;

    // Update is called once per frame
    private void Update()
    {
        if (HolyWings.activeInHierarchy)
        {
            gameObject.GetComponent<Animator>().SetFloat("Holy", 1);
            return;
        }
        
        gameObject.GetComponent<Animator>().SetFloat("Holy", 0);
    }
    
}
