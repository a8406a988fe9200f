/*
 * Follows the target's pose each frame and redisplays the label when the child count changes;
 * starting at 0, childless targets show nothing.
 */
using UnityEngine;

public class PickerLabel : MonoBehaviour {
    public NumberLabelControl label;
    int number;
    public Transform target;
    void Update () {
        transform.eulerAngles=target.eulerAngles;
        transform.position=target.position;
        if(number != target.childCount){
            number=target.childCount;
            label.DisplayPickerNumber(number);
        }
    }
}
