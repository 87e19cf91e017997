/*
 * Holds one interest loaded from XML and can list what the player can currently use to raise it.
 * Both lookups read catalogs from GameMain and keep the entries that have an Interest reward with
 * this interest's ID and a rank no higher than the player's TotalRank.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class Interests {
    /// <summary>
    /// Read from the XML ID attribute; rewards refer to an interest by this value.
    /// </summary>
    [XmlAttributeAttribute("ID")]
    public int interestID;
    public string Name;
    public string Description;

    /// <summary>
    /// Scans solo activities, group activities, holodeck programs and restaurants in that order, so
    /// the results come grouped by catalog.
    /// </summary>
    public List<Activity> GetInterestActivities() {
        List<Activity> result = new List<Activity>();
        foreach (SoloActivity activitity in GameMain.Instance.soloActivities.activities) {
            foreach (Reward r in activitity.Reward) {
                if (r.Type == "Interest" && r.ID == this.interestID && activitity.Rank <= GameMain.Instance.thePlayer.TotalRank) {
                    result.Add(activitity);
                }
            }
        }
        foreach (GroupActivity groupActivity in GameMain.Instance.groupActivities.activities) {
            foreach (Reward r in groupActivity.Reward) {
                if (r.Type == "Interest" && r.ID == this.interestID && groupActivity.Rank <= GameMain.Instance.thePlayer.TotalRank) {
                    result.Add(groupActivity);
                }
            }
        }
        foreach (HolodeckProgram program in GameMain.Instance.holodeckPrograms.programs) {
            foreach (Reward r in program.Reward) {
                if (r.Type == "Interest" && r.ID == this.interestID && program.Rank <= GameMain.Instance.thePlayer.TotalRank) {
                    result.Add(program);
                }
            }
        }
        foreach (Restaurant restaurant in GameMain.Instance.restaurants.restaurants) {
            foreach (Reward r in restaurant.Reward) {
                if (r.Type == "Interest" && r.ID == this.interestID && restaurant.Rank <= GameMain.Instance.thePlayer.TotalRank) {
                    result.Add(restaurant);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Applies the same filter as GetInterestActivities to the shop assets and their Rewards lists.
    /// </summary>
    public List<Asset> GetInterestSHOPItems() {
        List<Asset> result = new List<Asset>();
        foreach (Asset i in GameMain.Instance.shopAssets.Assets) {
            foreach (Reward r in i.Rewards) {
                if (r.Type == "Interest" && r.ID == this.interestID && i.Rank <= GameMain.Instance.thePlayer.TotalRank) {
                    result.Add(i);
                }
            }
        }
        return result;
    }
}
