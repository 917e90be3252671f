/*
 * Displays one perk card. Start reads the owning Perk once and sets the count badge, rank marker,
 * name, level text and fill bar, hides details for unknown perks and tints the background by
 * rarity. ShowPerkTooltip plays a sound and opens a tooltip only for known perks. Nothing updates
 * the card after Start, so later changes to the Perk are not shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;



public class PerkUI : MonoBehaviour {



	public Image Background_Image;
	public Text Perk_Text;

	public TooltipCaller tooltipCaller;

    public GameObject Unknown_GO;

    public Image Progress_Image;
    public Text Progress_Text;


    public GameObject Count_GO;
    public GameObject Rank_GO;
	
	public Text Count_Text;


	Perk owner;
	/// <summary>
	/// When no owner has been assigned, this falls back to a Perk on the same GameObject. The
	/// result is not cached, so GetComponent runs on every read.
	/// </summary>
	public Perk Owner
	{
		get
		{
			if(owner == null)
			{
				return GetComponent<Perk>();
			}
			else
			{
				return owner;
			}
		}
		set
		{
			owner = value;
		}
	}

	public void ButtonClicked()
	{
	}

    // Use this for initialization
    void Start()
    {
        Count_Text.text = Owner.Count.ToString() + "x";

        // The count badge appears only for counts above 1. The rank marker appears only for a
        // count of 0.
        if (Owner.Count > 1)
        {
            Count_GO.SetActive(true);
        }
        else
        {
            Count_GO.SetActive(false);
        }

        if(Owner.Count == 0)
        {
            Rank_GO.SetActive(true);
        }
        else
        {
            Rank_GO.SetActive(false);
        }


        Perk_Text.text = Owner.PerkName;


        Progress_Text.text = Owner.PerkLevel.ToString();
        // The fill treats levels as a 0 to 100 scale, so level 25 fills a quarter of the bar.
        Progress_Image.fillAmount = Owner.PerkLevel / 100.0f;




        if (!Owner.IsPerkKnown())
        {
            Unknown_GO.SetActive(true);
        }
        else
        {
            Unknown_GO.SetActive(false);
        }

        // Runs after the count check, so an unknown perk hides the rank marker even when its count
        // is 0.
        if (!Owner.IsPerkKnown())
        {
            Rank_GO.SetActive(false);
        }

        // There is no default branch, so an unlisted rarity leaves the background color unchanged.
        switch (Owner.PerkRarity)
		{
			case Perk.PERK_RARITY.NORMAL:
				Background_Image.color = Color.white;
				break;
        

			case Perk.PERK_RARITY.UNCOMMON:
				Background_Image.color = new Color32(154, 229, 151, 255);
				break;


			case Perk.PERK_RARITY.RARE:
				Background_Image.color = new Color32(151, 187, 229, 255);
				break;

		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ShowPerkTooltip()
	{
		AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.SHOW_TOOLTIP);

        if (Owner.IsPerkKnown())
        {
            tooltipCaller.SummonedTooltip = PrefabManager.instance.ShowPerkTooltip(Owner);
        }
	}
}
