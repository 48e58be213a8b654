using UnityEngine;

public class RemoteTriggerScript : MonoBehaviour
{
    public bool IsVisible;
    private Animator Ani;
    // Start is called before the first frame update
    void Start()
    {
        if (gameObject.GetComponent<Animator>())
        {
            Ani = gameObject.GetComponent<Animator>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Pushes IsVisible to the Animator every frame, so other scripts only need to set the
        // field.
        if (Ani)
        {
            Ani.SetBool("IsVisible",IsVisible);
        }
    }
}
