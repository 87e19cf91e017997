/*
 * Loads and saves a RestaurantCollection XML file of restaurants, finds one by ID, and filters
 * those affordable with a given number of action points. Load and Save use the same root and
 * element names, so a file written by Save can be read back by Load.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[XmlRoot("RestaurantCollection")]
public class RestaurantContainer
{
    [XmlArray("Restaurants")]
    [XmlArrayItem("Restaurant")]
    public List<Restaurant> restaurants;

    /// <summary>
    /// Loads the XML.
    /// </summary>
    /// <returns>The XML.</returns>
    /// <param name="path">Path.</param>
    public RestaurantContainer Load(string path)
    {
        Debug.Log("[Loading Restaurant activities...]");
        XmlSerializer serializer = new XmlSerializer(typeof(RestaurantContainer));
        using(FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return serializer.Deserialize(stream) as RestaurantContainer;
        }
    }

    /// <summary>
    /// Saves the XML.
    /// </summary>
    /// <returns>The XML.</returns>
    /// <param name="path">Path.</param>
    public RestaurantContainer Save(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(RestaurantContainer));
        // FileMode.Create makes a new file or truncates an existing one before anything is
        // written.
        using(FileStream stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }

        return this;
    }


    /// <summary>
    /// Gets the restaurant.
    /// </summary>
    /// <returns>The restaurant.</returns>
    /// <param name="id">Identifier.</param>
    public Restaurant GetRestaurantActivity(int id)
    {
        for(int i = 0; i < restaurants.Count; i++)
        {
            if(restaurants[i].ID == id)
            {
                return restaurants[i];
            }
        }
        return null;
    }

    /// <summary>
    /// A restaurant is kept when its ActionPoints is at most actions. For example, with 2
    /// remaining, costs of 1 and 2 pass and a cost of 3 does not. The result is a new list typed as
    /// GroupActivity, in file order.
    /// </summary>
    public List<GroupActivity> GetRestaurantWithinActions(int actions)
    {
        List<GroupActivity> temp = new List<GroupActivity>();
        
        for(int i = 0; i < restaurants.Count; i++)
        {
            if( restaurants[i].ActionPoints <= actions )
            {
                temp.Add(restaurants[i]);
            }
        }
        
                    // return a shorter list
        return temp;
    }
}
