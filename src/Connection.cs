using UnityEngine;

//shows where this body part (on the prefab) is linked to a specific part of the torso (aka how it connects to the body)
public class Connection : MonoBehaviour
{
    public Body.Part from;
    public Body.Part to;

    //only has get and no set because the setting is done manually since the set function also changes the transform which is important
    public Vector3 position { get; private set; }

    void Awake()
    {
        //used for knowing where to put the part since after moving the part around u never want the position to change
        position = transform.localPosition;
    }


    //manually used to change the position of the part so the transform and position are both set correctly
    public void SetPosition(Vector3 pos)
    {
        transform.localPosition = pos;
        position = pos;
    }
}
