/*
 * Fills a tooltip with header and body text and moves it to the center of the front canvas.
 * DestroySelf plays a hide sound and removes it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour
{
    public Text Header_Text;
    public Text Body_Text;
    public Text TapToClose_Text;

    private bool IsMonsterSpeach = false;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void Setup(string HeaderText, string BodyText)
    { 
        ObscuredFloat Scale =  1.0f;
        // An empty header hides its text object, though the text is still assigned.
        Header_Text.gameObject.SetActive(HeaderText != String.Empty);
        Header_Text.text = HeaderText;


        Body_Text.text = BodyText;

        // Only x takes Scale, which is 1 here, so the three texts end up at unit scale.
        Header_Text.transform.localScale  =  new Vector3(Scale,1, 1);
        Body_Text.transform.localScale = new Vector3(Scale, 1, 1);      
        TapToClose_Text.transform.localScale = new Vector3(Scale, 1, 1);

        // Reparenting before resetting local position and scale puts the tooltip at the canvas
        // center at unit size, whatever its previous parent.
        transform.SetParent(MenuManager.instance.FrontScreenCanvas.transform);
        gameObject.transform.localPosition = new Vector3(0, 0, 0);
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        transform.SetParent(MenuManager.instance.FrontScreenCanvas.transform);

    }

    public void PlayPopSound()
    {
        AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.HIT);
    }

    public void DestroySelf()
    {
        Debug.Log("Kdo");
        AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.HIDE_TOOLTIP);
        if (gameObject != null)
        {            
            Destroy(gameObject);
        }
    }

}
