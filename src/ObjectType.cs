/// <summary>
/// Type codes a Section writes for the objects it places (key 1 of each object entry). GameController
/// compares them to pick the pool. Coins are written as 1 (MapLayers.Coin).
/// </summary>
public enum ObjectType
{
    Balk = 3,
    Mover2 = 4,
    Mover3 = 5,
    Mover4 = 6,
    Rotator2 = 7,
    Rotator3 = 8,
    Rotator4 = 9,
    RotatorTwo2 = 10,
    RotatorTwo3 = 11,
    RotatorTwo4 = 12,
    Jumper = 13,
    Fliper = 14
}
