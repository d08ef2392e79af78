/*
 * Inspector references for one level entry: level and score texts, a lock overlay, three star
 * objects and its level number.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {
    public Text levelText;
    public Text scoreText;
    public GameObject locker;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public int level;
}
