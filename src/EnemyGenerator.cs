/*
 * Builds a random enemy description and writes it to a UI Text. GenerateEnemy fills strings from
 * the fixed word arrays (dodge moves, size descriptors, an optional twist and attacks), with
 * counts and chances driven by the serialized complexity field, then joins them under a random
 * type. Nothing carries between calls; each call replaces the Text contents.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class EnemyGenerator : MonoBehaviour
{
    [SerializeField]
    private Text outputText;
    [SerializeField]
    private int complexity;

    private string[] dodgeArray1 = new string[6]
    {
        "Jump Over",
        "Jump",
        "Jump Pogo",
        " Move Away",
        "Jump Away",
        "Kite",
    };
    private string[] descriptorArray1 = new string[]
    {
        "Big",
        "Small",
    };
    private string[] descriptorArray2 = new string[]
    {
        "Wide",
        "Thin",
    };
    private string[] descriptorArray3 = new string[]
    {
        "Tall",
        "Short",
    };
    private string[] type = new string[]
    {
        "Crawler",
        "Walker",
        "Flyer",
        "Jumper",
        "Stationarye",
    };
    private string[] twist = new string[]
    {
        "Splits on death",
        "Explodes on Death",
        "Turns into obstacle on death",
        "Partially invulnerable",
        "Can Dodge",
        "Fast as fuck boiiiiiii",
        "Moves in bursts",
        "Very Loud",
        "Very Ugly",
        "Very Shiny",
        "SPICY",
    };
    private string[] attacks = new string[]
    {
        "Body",
        "Slash",
        "Projectile"
    };

    public void GenerateEnemy()
    {
        // get the dodge string
        string s1 = "To dodge ";
        // Integer Random.Range excludes its max, so with complexity 4 this gives 1 to 3 dodge
        // moves; picks may repeat.
        int changingInt = Random.Range(1, complexity);
        for(int i = 0; i < changingInt; i++)
        {
            s1 += dodgeArray1[Random.Range(0, dodgeArray1.Length)];
            if (i + 1 < changingInt)
            {
                s1 += ", ";
            }
        }


        // get the description string
        string s2 = "";
        // The clamp caps the descriptor count at 3; with complexity 5 the range is 0 to 3, since
        // the max of 4 is exclusive.
        changingInt = Random.Range(0, Mathf.Clamp(complexity, 0, 3) + 1);
        for (int i = 0; i < changingInt; i++)
        {
            // Exactly three descriptors take one word from each array; fewer draw from the
            // combined pool, where repeats or pairs like Big and Small can occur.
            if (changingInt != 3)
            {
                // Indexes the three arrays as if laid end to end: 0–1 first, 2–3 second, 4–5
                // third, so 3 gives descriptorArray2[1], "Thin".
                int tempInt = Random.Range(0, descriptorArray1.Length + descriptorArray2.Length + descriptorArray3.Length);
                if (tempInt < descriptorArray1.Length)
                {
                    s2 += descriptorArray1[tempInt];
                }
                else if (tempInt < descriptorArray1.Length + descriptorArray2.Length)
                {
                    s2 += descriptorArray2[tempInt - descriptorArray1.Length];
                }
                else
                {
                    s2 += descriptorArray3[tempInt - descriptorArray1.Length - descriptorArray2.Length];
                }
                // Every word but the last is followed by ", ".
                if (i + 1 < changingInt)
                {
                    s2 += ", ";
                }
            }
            else 
            {
              
                int tempInt = Random.Range(0, 2);
                s2 += descriptorArray1[tempInt] + ", ";
                tempInt = Random.Range(0, 2);
                s2 += descriptorArray2[tempInt] + ", ";
                tempInt = Random.Range(0, 2);
                s2 += descriptorArray3[tempInt];
                // All three words are appended in one pass, so the loop ends here.
                break;
            }
        }

        //gets the twist
        string twistString = "";
        // Each of the complexity rolls has a 1-in-10 chance; a later hit overwrites an earlier
        // one, and no hit leaves the twist empty.
        for(int i = 0; i < complexity; i++)
        {
            if (Random.Range(0, 10) == 1)
            {
                twistString = twist[Random.Range(0, twist.Length)];
            }
        }
        //get the attack
        string attackString = "Attacks with ";
        // Uses the same count rule as the dodge moves.
        changingInt = Random.Range(1, complexity);
        for (int i = 0; i < changingInt; i++)
        {
            attackString += attacks[Random.Range(0, attacks.Length)];
            if (i + 1 < changingInt)
            {
                attackString += ", ";
            }
        }
        //add them all up
        outputText.text = type[Random.Range(0, type.Length)] + "\n" + s2 + "\n " + s1 + "\n" + attackString + "\n" + twistString;
    }
}
