/*
 * Shows one large number. It picks a colour gradient by kind, writes the absolute value as text,
 * activates the object and restarts its show animation.
 */
using UnityEngine;
using TMPro;

public class DamageNumberControllerScript : MonoBehaviour
{
    public GameObject BigDamageNumberObject;
    public TMP_ColorGradient DamagePreset;
    public TMP_ColorGradient HealingPreset;
    public TMP_ColorGradient ManaPreset;

    public void ShowTotalDamage(float Damage, bool Mana = false)
    {
        // Mana takes priority. Otherwise a negative value means healing: -12 shows "12" in the
        // healing gradient, and 0 counts as damage.
        if (!Mana)
        {
            if (Damage < 0)
            {
                BigDamageNumberObject.GetComponentInChildren<TextMeshPro>().colorGradientPreset = HealingPreset;    
            }
            else
            {
                BigDamageNumberObject.GetComponentInChildren<TextMeshPro>().colorGradientPreset = DamagePreset;
            }
        }
        else
        {
            BigDamageNumberObject.GetComponentInChildren<TextMeshPro>().colorGradientPreset = ManaPreset;
        }
        
        BigDamageNumberObject.GetComponentInChildren<TextMeshPro>().GetComponent<TMP_Text>().text = Mathf.Abs(Damage).ToString();
        BigDamageNumberObject.SetActive(true);
        // Normalized time 0 restarts the clip even if it is already playing.
        BigDamageNumberObject.GetComponent<Animator>().Play("TotalDamageNumber_Show",0,0);
    }
}
