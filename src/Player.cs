/*
 * Holds a player's skill level, which defaults to ITERMEDIATE, plus two private text fields.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public enum skillLevel {BEGINNER, ITERMEDIATE, PRO};
    public Player.skillLevel SL = Player.skillLevel.ITERMEDIATE;
    private string firstName;
    private string playerLocation;
}
