/*
 * Shows the store price of the serialized in-app product and buys it on click; it shows
 * "unavailable" when no price string comes back. The purchase completion callback does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIBuyObject : MonoBehaviour
	{
		[SerializeField] private int inappId;
		[SerializeField] private Text priceView;

		private ButtonAdvanced btn;

		private void Awake()
		{
			btn = GetComponent<ButtonAdvanced>();
		}

		private void Start()
		{
			string price = Boot.Purchaser.GetPrice(inappId, true);
			priceView.text = string.IsNullOrEmpty(price) ? "unavailable" : price;

			btn.OnClick += (ButtonAdvanced) => Boot.Purchaser.BuyProduct(inappId, () => { });
		}
	}
}
