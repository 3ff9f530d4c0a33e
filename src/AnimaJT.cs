using UnityEngine;

public class AnimaJT : MonoBehaviour
{

    /// <summary>
    /// Distance and speed are stored here but Update does nothing with them.
    /// </summary>
    private float moveY = 60;//要移动的距离
    private float moveSpeed = 1;//移动速度

	// Update is called once per frame
	void Update () {
        
        
	}
}
