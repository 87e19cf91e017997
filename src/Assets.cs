using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// A collection of objects in the game that can be bought and "used" in some way - eg, to change the player's appearance, or access to a part of the station
/// </summary>
public class Asset
{
    /// <summary>
    /// Internal ID number for this asset, distinct from all the others
    /// </summary>
    [XmlAttribute("ID")]
    public int AssetID;

    /// <summary>
    /// Name of the item in both game and in the S.H.O.P. menu
    /// </summary>
    [XmlAttribute("Name")]
    public string Name;

    /// <summary>
    /// Description of the asset that will appear in the S.H.O.P. menu
    /// </summary>
    public string Description;

    /// <summary>
    /// How much this is worth on the S.H.O.P. menu, and how much is refunded when sold - typically 30% of asset value
    /// </summary>
    public int PurchaseCostKarmaCreds;

    /// <summary>
    /// The minimum rank required to purchase this item
    /// </summary>
    public int Rank;

    /// <summary>
    /// This item is for Dwarks only - available through events, not purchases.
    /// </summary>
    public bool DwarkItem;

    /// <summary>
    /// This item is an ongoing effect that gives bonuses without taking any action.
    /// </summary>
    public bool RecurringEffect;

    /// <summary>
    /// If true, this item cannot be sold.
    /// </summary>
    public bool Consume;

    /// <summary>
    /// Each reward is granted through the same Reward type used by activities and jobs; skill
    /// lookups scan this list for Type "Skill" entries with a positive Value.
    /// </summary>
    [XmlArray("Rewards")]
    [XmlArrayItem(ElementName = "Reward", Type = typeof(Reward))]
    public List<Reward> Rewards = new List<Reward>();

    /// <summary>
    /// DO NOT ALLOW NEGATIVE NUMBERS AS THEIR RESULT IS A BIT FLAWED
    /// COUNTS PURCHASE
    /// </summary>
    public int OwnedLimit = 1;

    /// <summary>
    /// DO NOT ALLOW NEGATIVE NUMBERS AS THEIR RESULT IS A BIT FLAWED
    /// THIS INCREMENTS EVERY TURN
    /// </summary>
    public int AssetExpiry = 5;
}
/// <summary>
/// A collection of assets as defined in the Assets.xml file.
/// </summary>
public class AssetsContainer
{
    /// <summary>
    /// The list of all assets
    /// </summary>
    [XmlArray("Assets")]
    [XmlArrayItem("Asset")]
    public List<Asset> Assets;

    /// <summary>
    /// Parameterless constructor is required by XmlSerializer to build the object during Load.
    /// </summary>
    public AssetsContainer()
    {

    }
    /// <summary>
    /// Loads the asset collection from a file path
    /// </summary>
    /// <param name="path">The file path to the XML file containing all of the assets</param>
    /// <returns>The loaded asset collection</returns>
    public AssetsContainer Load(string path)
    {
        Debug.Log("[Loading S.H.O.P. assets...]");
        // Load returns a new deserialized container rather than filling this instance, so callers
        // must keep the returned object.
        XmlSerializer serializer = new XmlSerializer(typeof(AssetsContainer));
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            // The "as" cast yields null if the root element deserializes to some other type;
            // Assets itself may also be null when the file has no Assets element.
            return serializer.Deserialize(stream) as AssetsContainer;
        }
    }

    /// <summary>
    /// Finds the requested asset in the collection by its saved ID
    /// </summary>
    /// <param name="ID">ID of the Asset in the collection</param>
    /// <returns>The requested asset, or null if it cannot be found</returns>
    public Asset getAsset(int ID)
    {
        // Linear scan returning the first match, so with duplicate IDs only the earliest entry in
        // the file is ever found.
        for (int i = 0; i < Assets.Count; i++)
        {
            if (ID == Assets[i].AssetID)
            {
                return Assets[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a list of all assets in the collection that can be accessed at a certain rank or lower
    /// </summary>
    /// <returns>list of assets</returns>
    public List<Asset> GetAssetsWithinRank(int rank)
    {
        List<Asset> newList = new List<Asset>();

        for (int i = 0; i < Assets.Count; i++)
        {
            // Dwark items are always excluded here regardless of rank, since they come only from
            // events.
            if ((Assets[i].Rank <= rank) && (!Assets[i].DwarkItem))
            {
                newList.Add(Assets[i]);
            }
        }
        

        return newList;
    }

    /// <summary>
    /// Returns a list of all non-consumable assets in the collection that can be accessed at a certain rank or lower
    /// </summary>
    /// <returns>list of assets</returns>
    public List<Asset> GetAssetsNonConsumableWithinRank(int rank, bool dwark)
    {
        List<Asset> newList = new List<Asset>();

        // When dwark is true, Dwark items are included alongside normal ones; consumables are
        // excluded in both branches.
        if (!dwark)
        {
            for (int i = 0; i < Assets.Count; i++)
            {
                // Rank is inclusive: an asset with Rank 3 shows for a rank of 3 or higher.
                if ((Assets[i].Rank <= rank) && !Assets[i].DwarkItem && !Assets[i].Consume)
                {
                    newList.Add(Assets[i]);
                }
            }
        }
        else
        {
            for (int i = 0; i < Assets.Count; i++)
            {
                if ((Assets[i].Rank <= rank) && !Assets[i].Consume)
                {
                    newList.Add(Assets[i]);
                }
            }
        }

        return newList;
    }
}
