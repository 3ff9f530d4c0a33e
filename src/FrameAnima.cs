/*
 * Plays a sprite sequence on a UI Image, advancing one sprite each time more than FrameTime
 * seconds pass while the image is active. Without LoopFlag the image hides after the last sprite;
 * with it the sequence wraps. When randomShow has entries, Hide schedules Show again after a
 * random delay from randomTime, and looping stops after a random number of wraps from randomShow,
 * so the animation reappears at random intervals.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FrameAnima : MonoBehaviour
{
    private int show_index;
    private float now_time;

    // Use this for initialization
    void Awake()
    {
        // With random showing set up, the image starts hidden and the first Show is scheduled.
        if (randomShow.Length != 0)
            Hide();
    }

    // Update is called once per frame
    void Update()
    {
        if (ShowImage.gameObject.activeSelf)
        {
	        now_time += UnityEngine.Time.deltaTime;            
	
	            if (now_time > FrameTime)
	            {
	                now_time = 0f;
	                HandleImage(true);
	            }
        }
    }

    public void Show()
    {
        ShowImage.gameObject.SetActive(true);
        now_time = 0f;
        show_index = 0;
        dicShowNumber = 0;
        HandleImage(false);
    }

    public void Hide()
    {
	    ShowImage.gameObject.SetActive(false);
	    if (randomShow.Length != 0)
	    {
		    // Integer Random.Range excludes its upper bound, so randomTime [2, 5] gives a delay of
		    // 2, 3 or 4 seconds; both arrays are read as two entries.
		    var endTime = UnityEngine.Random.Range(randomTime[0],randomTime[1]); ;
		    showNumber = UnityEngine.Random.Range(randomShow[0],randomShow[1]);
		    Invoke("Show", endTime);
	    }
	    
    }


	    private int dicShowNumber;
	    private int showNumber;
	    
    void HandleImage(bool next)
    {
	if (next)
            show_index += 1;
        if(show_index >= ShowSprites.Length && LoopFlag)
        {
            show_index = 0;
            dicShowNumber += 1;
            if (randomShow.Length != 0)
            {
	            // Show clears dicShowNumber. Hiding starts once it exceeds showNumber, for example
	            // on the third counted wrap when showNumber is 2.
	            if (dicShowNumber > showNumber)
	            {
		            Hide();	            
	            }
            }
        }
        if (show_index >= ShowSprites.Length)
            Hide();
        else
            ShowImage.sprite = ShowSprites[show_index];
    }

    public bool LoopFlag;

    public float FrameTime;

    public Image ShowImage;

    public Sprite[] ShowSprites;
    
    public int[] randomTime;
    
    public int[] randomShow;
}
