/*
 * Editor-created asset listing level JSON files and the prefab to spawn for each object kind, plus
 * a level index for debugging.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Maps")]
public class Maps : ScriptableObject 
{
	public TextAsset[] Lvls;

	[Space(20)]
	public SpriteRenderer exit;
	public Coin coin;
	public Bullet bullet;
	public Star star;
	public Mover mover_2, mover_3, mover_4;
	public Rotator rotator_2, rotator_3, rotator_4, rotator_5,  rotator_6,  rotator2_2, rotator2_3, rotator2_4, rotator2_5, rotator2_6;
	public Jumper jumper;
	public Flipper fliper;
	public Balk balk;

	[Space(20)]
	[Header("Debug")]
	public int DebugLvl;
}
