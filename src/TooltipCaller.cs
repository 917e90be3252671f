using UnityEngine;
using UnityEngine.Events;

public class TooltipCaller : MonoBehaviour
{
    public PrefabManager.TOOLTIP_KEY Key;
    public Tooltip SummonedTooltip;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowStaticTooltip()
    {
        // An empty text asks for the fixed text tied to Key, while the dynamic version passes its
        // own text.
        SummonedTooltip = PrefabManager.instance.ShowTooltip(Key, string.Empty);
    }
    public void ShowDynamicTooltip(string text)
    {
        SummonedTooltip = PrefabManager.instance.ShowTooltip(Key, text);
    }

    public void DestroyTooltip()
    {
        // Unity's null check also covers a tooltip already destroyed elsewhere, so calling this
        // twice does nothing.
        if (SummonedTooltip != null)
        {
            SummonedTooltip.DestroySelf();
        }
    }
}
