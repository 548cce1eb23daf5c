/// <summary>
/// Action boosters in the order of their indexes (BoostersManager casts the index to this type)
/// </summary>
public enum EquipmentList
{
    Button,
    Sock,
    Underwear,
    Bomb,
    Binocular,
    SuperBomb,
    Scissors,
    Distractor = 7,
    SuperDistractor = 8
}
