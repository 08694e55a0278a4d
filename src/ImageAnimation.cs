/*
 * Plays a frame animation on the attached UI Image by swapping its sprite from lSprites. Update
 * moves forward one frame each time the accumulated time exceeds flt_speed, but only while
 * isOnAwake is true. At the end it wraps to frame 0 when isLoop is set; otherwise it stays on the
 * last sprite and, with isVanish, deactivates its GameObject. Awake can sort the sprites by the
 * number after the first underscore in their names.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageAnimation : MonoBehaviour
{
    public float flt_speed = 0.05f;            //SpriteImage change time;
    public List<Sprite> lSprites;               //Put the sprites in it which you want to show
    public bool isLoop = true;                      //Can be playback?
    public bool isOnAwake = true;                //Can be played automatically?
    /// <summary>
    /// Play uses this count as the limit for wrapping or stopping.
    /// </summary>
    public int FrameCount
    {
        get
        {
            return lSprites.Count;
        }
        
    }

    /// <summary>
    /// Indicates whether this instance is vanish
    /// </summary>
    [Tooltip("True If Will DeActived this component when it play completely.")]
    public bool isVanish = false;
    
    /// <summary>
    /// isShowEnable
    /// </summary>
    [Tooltip("True: set Image.SetNativeSize")]
    public bool isShowEnable = false; 

    /// <summary>
    /// This is set only inside Play, and only to this component's own GameObject, so vanishing
    /// deactivates the object this script is on.
    /// </summary>
    GameObject Parent;

    public bool isSort = true;
    
    private Image shower;
    private int curFrame;                                  //present frame number
    private float fDelta;                                     //elapsed time

    public float showerWidth
    {
        get
        {
            if (shower == null) return 0.0f;

            return shower.rectTransform.rect.width;
        }
    }
    
    public float showerHeight
    {
        get
        {
            if (shower == null) return 0;

            return shower.rectTransform.rect.height;
        }
    }

    public void Sort()
    {
        if (lSprites.Count < 1) {
            return;
        }

        // Each sprite name needs an underscore followed by an integer, such as "run_3"; otherwise
        // the index [1] or int.Parse throws. The numbers are compared rather than the text, so
        // "walk_10" sorts after "walk_2".
        lSprites.Sort((x, y) =>
        {
            int i = int.Parse(x.name.Split('_')[1]);
            int j = int.Parse(y.name.Split('_')[1]);

            if (!i.Equals(j))
            {
                return i.CompareTo(j);
            }

            return 0;

            
        });
    }

    void Awake ()
    {
        shower = GetComponent<Image>();
        if(isSort)
        {
            Sort();
        }
    }

    void Start()
    {
		// OnEnable runs before Start, so curFrame is already 0 here.
		if(isOnAwake)
		{
            Play(curFrame);
        }
    }
    
    void OnEnable()
    {
        curFrame = 0;
        if (isShowEnable)
        {
            Play(curFrame);
        }
    }

    public void Play(List<Sprite> sps)
    {
        lSprites = sps;
        curFrame = 0;
        Play(curFrame);
        // Setting this flag also lets Update advance frames, because Update returns early while it
        // is false.
        isOnAwake = true;
    }

    public void Play(int iFrame)
    {
        if (!shower.enabled)
        {
            shower.enabled = true;
        }

        // Without looping, curFrame stays past the end. Update keeps incrementing it and calling
        // Play, which returns here each time, so the last sprite stays on screen.
        if (iFrame >= FrameCount)
        {
            if (isLoop)
            {
                iFrame = 0;
            }
            else
            {
                if (isVanish)
                {
                    if (Parent == null)
                    {
                        Parent = this.gameObject;
                    }
                    Parent.SetActive(false);
                }
                return;
            }
        }

        shower.sprite = lSprites[iFrame];
        curFrame = iFrame;

        // 将Image的大小调整适合图片的原始大小。  
        // 只是有时候这样会使得Image的大小不适合，要根据情况使用  编辑器下可能出现压缩
        shower.SetNativeSize();

    }

    void Update ()
    {
        if(!isOnAwake)return;

        fDelta += Time.deltaTime;                               //elapsed time
        if (fDelta > flt_speed)
        {
            // The timer resets to 0 instead of subtracting flt_speed, so leftover time is dropped
            // and at most one frame advances per Update. At 60 fps with 0.05, the frame changes
            // about every third or fourth Update.
            fDelta = 0;
            curFrame++;
            Play(curFrame);
        }

    }
}
