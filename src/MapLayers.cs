/*
 * Tile IDs found in level map data; Section compares each tile value with these constants to
 * decide what to record.
 */
using UnityEngine;

public class MapLayers 
{
    public const int Coin=1;
    public const int BalkEmpty=2;
    public const int Balk=3;
    public const int DestroyBlock=4;
    public const int JumperToUp=5;
    public const int JumperToLeft=6;
    public const int JumperToRight=7;
    public const int Exit=8;
    /// <summary>
    /// Values 9 to 20 are not defined here.
    /// </summary>
    public const int Flipper=21;
    public const int Bullet=22;
    public const int BulletPos=23;
    public const int Star=24;
    public const int Gira=25;
}
