/*
 * Serializable entry that groups a name and a body part type with the sprites that part can take.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CustomizeItem 
{
    public enum PlayerPartType
    {
        Face_Layer1,
        Head_Layer2,
        HandRight_Layer3,
        HandRight_Layer4,
        LegRight_Layer5,
        Tors_Layer6,
        HandLeft_Layer7,
        HandLeft_Layer8,
        Pant_Layer9,
        LegLeft_Layer10
    }

    public string Name;
    public PlayerPartType PartType;
    /// <summary>
    /// PlayerCumtomizeManager appends purchased sprites here.
    /// </summary>
    public List<Sprite> PartSpritesList = new List<Sprite>();
}
