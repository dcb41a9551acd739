/*
 * Holds hand-placed spawn points and facings for three areas, plus the coins a Collect level can
 * switch on. GameManager.SetStats pairs a Pos and a Dir call with the same index to place and turn
 * the player. It calls EnableCoins only in Collect mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePositions : MonoBehaviour
{
    /// <summary>
    /// Starts as the candidate coins. EnableCoins removes each coin it activates, so the list
    /// shrinks for the rest of the scene.
    /// </summary>
    public List<GameObject> coins;

    public void EnableCoins(int count)
    {
        for (int i = 0; i < count; i++ )
        {
            // Removing the coin after activating it stops the same coin being picked twice. count
            // must not exceed the list size: once the list is empty, Random.Range(0, 0) returns 0
            // and indexing it throws.
            int random = Random.Range(0, coins.Count);
            coins[random].SetActive(true);
            coins.Remove(coins[random]);
        }
    }

    #region CAVE

    /// <summary>
    /// Indices 1 to 6 pick a point, and any other value, including 0, gets the default.
    /// </summary>
    public Vector3 CavePos(int i)
    {
        switch(i)
        {
            case 1: return new Vector3(125.64f, 5.4f, 168.29f);
            case 2: return new Vector3(61.49f, 4.96f, 104.29f);
            case 3: return new Vector3(-9.38f, -4.61f, 0.34f);
            case 4: return new Vector3(-90.53f, 1.95f, -0.77f);
            case 5: return new Vector3(161.31f, 2.07f, 2.5f);
            case 6: return new Vector3(139.17f, -2.05f, -75.85f);
            default: return new Vector3(18.99f, 1.55f, -71.44f);
        }
    }

    /// <summary>
    /// Yaw in degrees for the CavePos entry with the same index. SetStats puts it into the Y Euler
    /// angle.
    /// </summary>
    public float CaveDir(int i)
    {
        switch (i)
        {
            case 1: return 180f;
            case 2: return 122f;
            case 3: return 205f;
            case 4: return 95f;
            case 5: return 147f;
            case 6: return 329f;
            default: return 187f;
        }
    }

    #endregion

    #region SNOW

    /// <summary>
    /// Same index scheme as CavePos: 1 to 6, otherwise the default.
    /// </summary>
    public Vector3 SnowPos(int i)
    {
        switch (i)
        {
            case 1: return new Vector3(94.54f, 0.08f, 64.08f);
            case 2: return new Vector3(152.57f, 1.3f, 117.41f);
            case 3: return new Vector3(121.82f, 0.08f, 217.34f);
            case 4: return new Vector3(49.53f, 0.57f, 163.02f);
            case 5: return new Vector3(70.93f, 0.24f, 59.92f);
            case 6: return new Vector3(164.64f, 0.41f, 59.64f);
            default: return new Vector3(176.78f, 0.13f, 131.87f);
        }
    }

    /// <summary>
    /// Yaw in degrees paired with SnowPos by index.
    /// </summary>
    public float SnowDir(int i)
    {
        switch (i)
        {
            case 1: return 62f;
            case 2: return 67f;
            case 3: return 224f;
            case 4: return 151f;
            case 5: return 43f;
            case 6: return 37f;
            default: return 149f;
        }
    }

    #endregion

    #region VILLAGE

    /// <summary>
    /// Same index scheme as CavePos: 1 to 6, otherwise the default.
    /// </summary>
    public Vector3 VillagePos(int i)
    {
        switch (i)
        {
            case 1: return new Vector3(180.84f, 13.42f, 207.67f);
            case 2: return new Vector3(222.44f, 17.62f, 299.86f);
            case 3: return new Vector3(141.37f, 19.83f, 322.17f);
            case 4: return new Vector3(75.93f, 19.82f, 265.97f);
            case 5: return new Vector3(140.38f, 18.94f, 162.62f);
            case 6: return new Vector3(224.12f, 24.04f, 196.63f);
            default: return new Vector3(232.55f, 18.5f, 293.11f);
        }
    }

    /// <summary>
    /// Yaw in degrees paired with VillagePos by index.
    /// </summary>
    public float VillageDir(int i)
    {
        switch (i)
        {
            case 1: return 339f;
            case 2: return 230f;
            case 3: return 201f;
            case 4: return 118f;
            case 5: return 27f;
            case 6: return 13f;
            default: return 266f;
        }
    }

    #endregion
}
