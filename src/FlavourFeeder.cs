/*
 * Supplies random flavour text: ship names, songs, foods, off-station places and Spacebook games,
 * each picked from a line-per-entry text file under the streaming assets folder, plus station
 * announcements taken from GameMain. Start fills in the five file paths once the component starts;
 * until then each path is null and the getters fall straight back to a built-in default. Every
 * file getter reads its whole file again on each call, keeps non-empty lines and picks one
 * uniformly at random. It returns a fixed default when the file is missing or yields no entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class FlavourFeeder : MonoBehaviour
{
    public string DockingShipPath;
    public string SongNamesPath;
    public string FoodPath;
    public string OffStationPath;
    public string SpacebookGamesPath;




    /// <summary>
    /// Unity calls Start once, before the component's first frame update; the paths are built here
    /// because Application.streamingAssetsPath is resolved at runtime for the current platform.
    /// </summary>
    private void Start()
    {
        DockingShipPath = Path.Combine(Application.streamingAssetsPath, "ships.txt");

        SongNamesPath = Path.Combine(Application.streamingAssetsPath, "songs.txt");

        FoodPath = Path.Combine(Application.streamingAssetsPath, "food.txt");

        OffStationPath = Path.Combine(Application.streamingAssetsPath, "offstation.txt");

        SpacebookGamesPath = Path.Combine(Application.streamingAssetsPath, "spacebookgames.txt");

    }


    /// <summary>
    /// Reads offstation.txt and returns one entry at random, or the built-in place name when
    /// nothing usable is found.
    /// </summary>
    public string GetOffStationLocation()
    {
        string location = string.Empty;


        //read it in!
        if (OffStationPath != null)
        {
            if (File.Exists(OffStationPath))
            {
                List<string> names = new List<string>();

                using (StreamReader reader = new StreamReader(OffStationPath))
                {
                    string input = reader.ReadToEnd();

                    reader.Close();

                    // Splitting on '\n' leaves whatever follows the last newline as the final
                    // element, and the loop below always skips that element, so an entry is only
                    // kept if a newline follows it. Example: "A\nB\n" splits into A, B and an
                    // empty string and keeps A and B, while "A\nB" keeps only A.
                    string[] nLines = input.Split('\n');

                    for (int i = 0; i < nLines.Length; i++)
                    {
                        if (i != nLines.Length - 1)
                        {
                            // Blank lines are skipped so they cannot be picked.
                            if (nLines[i].Length > 0)
                            {
                                names.Add(nLines[i].Replace(Environment.NewLine, string.Empty));
                            }
                        }
                    }

                    if (names.Count > 0)
                    {
                        // The integer overload of Random.Range excludes its upper bound, so with 3
                        // entries it returns 0, 1 or 2.
                        int randomPos = UnityEngine.Random.Range(0, names.Count);

                        location = names[randomPos];
                    }

                }

            }

        }

        // Reached when the file is missing, empty or holds only blank lines.
        if (location == null || location == string.Empty)
        {
            location = "The Shattered Moon of And'ra IV";
        }

        return location;
    }


    /// <summary>
    /// Same read-and-pick steps as GetOffStationLocation, over songs.txt, with its own default
    /// title.
    /// </summary>
    public string GetSong()
    {
        string song = string.Empty;


        //read it in!
        if (SongNamesPath != null)
        {
            if (File.Exists(SongNamesPath))
            {
                List<string> names = new List<string>();

                using (StreamReader reader = new StreamReader(SongNamesPath))
                {
                    string input = reader.ReadToEnd();

                    reader.Close();

                    string[] nLines = input.Split('\n');

                    for (int i = 0; i < nLines.Length; i++)
                    {
                        if (i != nLines.Length - 1)
                        {
                            if (nLines[i].Length > 0)
                            {
                                names.Add(nLines[i].Replace(Environment.NewLine, string.Empty));
                            }
                        }
                    }

                    if (names.Count > 0)
                    {
                        int randomPos = UnityEngine.Random.Range(0, names.Count);

                        song = names[randomPos];
                    }

                }

            }

        }

        if (song == null || song == string.Empty)
        {
            song = "Girl from Proxima Centauri.";
        }

        return song;
    }

    /// <summary>
    /// Not file based: the text comes straight from the station updates object on
    /// GameMain.Instance, with no default if it returns empty.
    /// </summary>
    public string GetPSA()
    {
        string psa = string.Empty;

        psa = GameMain.Instance.stationUpdates.GenerateRandomHappeningText();

        return psa;
    }

    /// <summary>
    /// Same read-and-pick steps over food.txt, falling back to its own default dish.
    /// </summary>
    public string GetFood()
    {
        string food = string.Empty;


        //read it in!
        if (FoodPath != null)
        {
            if (File.Exists(FoodPath))
            {
                List<string> names = new List<string>();

                using (StreamReader reader = new StreamReader(FoodPath))
                {
                    string input = reader.ReadToEnd();

                    reader.Close();

                    string[] nLines = input.Split('\n');

                    for (int i = 0; i < nLines.Length; i++)
                    {
                        if (i != nLines.Length - 1)
                        {
                            if (nLines[i].Length > 0)
                            {
                                names.Add(nLines[i].Replace(Environment.NewLine, string.Empty));
                            }
                        }
                    }

                    if (names.Count > 0)
                    {
                        int randomPos = UnityEngine.Random.Range(0, names.Count);

                        food = names[randomPos];
                    }

                }

            }

        }

        if (food == null || food == string.Empty)
        {
            food = "Popcorn shrimp";
        }

        return food;

    }

    /// <summary>
    /// Same read-and-pick steps over ships.txt, but the result always gets a random reading
    /// appended in brackets.
    /// </summary>
    public string GetDockingShip()
    {
        string shipName = string.Empty;

        //read it in!
        if (DockingShipPath != null)
        {
            if (File.Exists(DockingShipPath))
            {
                List<string> names = new List<string>();

                using (StreamReader reader = new StreamReader(DockingShipPath))
                {
                    string input = reader.ReadToEnd();

                    reader.Close();

                    string[] nLines = input.Split('\n');

                    for (int i = 0; i < nLines.Length; i++)
                    {
                        if (i != nLines.Length - 1)
                        {
                            if (nLines[i].Length > 0)
                            {
                                names.Add(nLines[i].Replace(Environment.NewLine, string.Empty));
                            }
                        }
                    }

                    if (names.Count > 0)
                    {
                        int randomPos = UnityEngine.Random.Range(0, names.Count);

                        shipName = names[randomPos];
                    }

                }

            }

        }

        if (shipName == null || shipName == string.Empty)
        {
            shipName = "ENTERPRISE";
        }

        // The float overload of Random.Range can return both 0 and 255; rounding to three decimals
        // gives text such as "NAME (127.482)", trailing zeros are dropped so 12.5 prints as
        // (12.5), and the number uses the current culture's decimal separator.
        string readingCode = shipName + " (" + Math.Round(UnityEngine.Random.Range(0f, 255f), 3) + ")";

        return readingCode;
    }

    /// <summary>
    /// Same read-and-pick steps over spacebookgames.txt, with its own default title.
    /// </summary>
    public string GetSpacebookGame()
    {
        string game = string.Empty;

        //read it in!
        if (SpacebookGamesPath != null)
        {
            if (File.Exists(SpacebookGamesPath))
            {
                List<string> names = new List<string>();

                using (StreamReader reader = new StreamReader(SpacebookGamesPath))
                {
                    string input = reader.ReadToEnd();

                    reader.Close();

                    string[] nLines = input.Split('\n');

                    for (int i = 0; i < nLines.Length; i++)
                    {
                        if (i != nLines.Length - 1)
                        {
                            if (nLines[i].Length > 0)
                            {
                                names.Add(nLines[i].Replace(Environment.NewLine, string.Empty));
                            }
                        }
                    }

                    if (names.Count > 0)
                    {
                        int randomPos = UnityEngine.Random.Range(0, names.Count);

                        game = names[randomPos];
                    }

                }

            }

        }

        if (game == null || game == string.Empty)
        {
            game = "Angry Warbirds";
        }

        return game;
    }

}
