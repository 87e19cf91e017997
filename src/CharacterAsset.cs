/*
 * Records one owned shop asset with its quantity, purchase date and flags; Name is looked up from
 * the shop catalogue on each read.
 */
using System.Xml.Serialization;
using UnityEngine;

public class CharacterAsset
{ 

	[XmlAttribute("AssetID")]
	public int AssetID;

    public int Quantity;

    public System.DateTime dateBought;

    public bool expired;

		public bool OwnedBefore;

    [XmlIgnore]
    public string Name
    { get { return GameMain.Instance.shopAssets.getAsset(this.AssetID).Name; } }

    public CharacterAsset()
    {

    }
}
