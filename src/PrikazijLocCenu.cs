/*
 * Shows localized store prices on five labels and sends five buy buttons to Purchaser.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrikazijLocCenu : MonoBehaviour {



	public Text text1;
	public Text text2;
	public Text text3;
	public Text text4;
	public Text text5;
	public Text text6;

	// Use this for initialization
	void Start () {



		if (!Application.isEditor) {
			// Prices are refreshed first. If the store is not initialized yet, the labels get the
			// earlier strings, which start out empty.
			Purchaser.OsveziCene ();

				text1.text = Purchaser.kProductIDConsumable_localPrice_1;
				text2.text = Purchaser.kProductIDConsumable_localPrice_2;
				text3.text = Purchaser.kProductIDConsumable_localPrice_3;
				text4.text = Purchaser.kProductIDConsumable_localPrice_4;
				text5.text = Purchaser.kProductIDConsumable_localPrice_5;

		}
	}


	/// <summary>
	/// Each button maps one-to-one to the Purchaser product with the same number.
	/// </summary>
	public void BuyConsumable_1(){ Purchaser.BuyConsumable_1 (); 
			
	}
	public void BuyConsumable_2(){Purchaser.BuyConsumable_2 (); 	
	}
	public void BuyConsumable_3(){Purchaser.BuyConsumable_3 (); 			
	}
	public void BuyConsumable_4(){Purchaser.BuyConsumable_4 (); 			
	}
	public void BuyConsumable_5(){Purchaser.BuyConsumable_5 (); 			
	}
}
