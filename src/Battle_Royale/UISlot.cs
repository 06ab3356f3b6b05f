/*
 * One inventory slot button that shows a weapon icon, ammo text, and lock and selection markers,
 * and raises OnClick with its SlotType. Init binds the type, which stays MaxType until then.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UISlot : BaseUI
	{
	    [SerializeField]
	    private ButtonAdvanced btnSlot;
	    [SerializeField]
	    private Image iconSelected;
	    [SerializeField]
	    private Image iconWeapon;
	    [SerializeField]
	    private Image lockImage;
	    [SerializeField]
	    private Text textSlot;

		/// <summary>
		/// Starts with an empty delegate so the click forwarder needs no null check.
		/// </summary>
		public event UISlotHandler OnClick = delegate { };
		private SlotType type = SlotType.MaxType;

	    /// <summary>
	    /// One reused text builder for the ammo label.
	    /// </summary>
	    private StringFast str = new StringFast(32);

		public SlotType Type => type;

		public void Init(SlotType _type)
		{
			type = _type;
			// The lambda reads the type field at click time.
			btnSlot.OnClick += _ => OnClick(type);
		}

		public void SetLocked(bool val)
		{
			lockImage.gameObject.SetActive(val);
		}

		public void SetSelected(bool val)
		{
			iconSelected.gameObject.SetActive(val);
		}
		
		public void SetWeaponIcon(Sprite sprite)
		{
			iconWeapon.gameObject.SetActive(true);
			iconWeapon.sprite = sprite;
		}

		/// <summary>
		/// Both zero clears the text; clip 0 shows only ammo, e.g. "30"; otherwise it shows e.g.
		/// "12/30".
		/// </summary>
		public void SetAmmo(int clip, int ammo)
	    {
	       if(clip == 0 && ammo == 0)
	       {
	           textSlot.text = string.Empty;
	           return;
	       }

	       if (clip == 0)
	       {
	            textSlot.text = str.S(ammo).ToString();
	       }
	       else
	       {
	           textSlot.text = str.S(clip).A("/").A(ammo).ToString();
	       }
	    }

	    /// <summary>
	    /// Hides the icon, clears the ammo text and clears selection, but leaves the lock marker as
	    /// it is.
	    /// </summary>
	    public void SetEmpty()
	    {
	        iconWeapon.gameObject.SetActive(false);
	        textSlot.text = "";
	        SetSelected(false);
	    }
	}
}
