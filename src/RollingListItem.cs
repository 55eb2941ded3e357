/*
 * Draws one ranking row: rank text, shortened name, cup and Facebook icons, a name colour that
 * marks the current user, and formatted points.
 */
using UnityEngine;

public class RollingListItem : MonoBehaviour {

    public TextMesh rankDisplay;
    public TextMesh nameDisplay;
    public TextMesh pointsDisplay;
    public GameObject fbIcon;

    public GameObject cup;
    public Transform iconAndName;

    public void Paint(RankingItem item, bool isContest) {
        gameObject.SetActive(true);

        // Non-contest ranks 1 to 3 show no number, because a cup is shown there instead.
        string rank = (isContest || item.rank > 3) ? item.rank.ToString("n0", Helper.numberFormatter) + "." : string.Empty;
        rankDisplay.text = rank;

        // A longer rank leaves less room for the name: "12." gives 19 characters and an x of
        // -0.425.
        int offset = (rank != string.Empty) ? rank.Length : 2;
        nameDisplay.text = item.name.ShortenTo(22 - offset);
        iconAndName.SetLocalPositionX(-0.5f + 0.025f*(offset));


        cup.SetActive(isContest && item.isColored);
        fbIcon.SetActive(!isContest && item.isFB);

        if (item.id == User.ID) {
            nameDisplay.GetComponent<Renderer>().material = FontMaterialManager.green;
        }
        else {
            nameDisplay.GetComponent<Renderer>().material = FontMaterialManager.white;
        }

        pointsDisplay.text = Helper.FormatStringAsNumber(item.points);
    }

    /// <summary>
    /// The parameter hides the cup field; it moves the given cup here and aligns it with the rank
    /// text.
    /// </summary>
    public void SetCup(Transform cup) {
        cup.gameObject.SetActive(true);
        cup.parent = this.transform;
        cup.SetLocalPositionXY(rankDisplay.transform);
    }

    public void Hide() { gameObject.SetActive(false); }

}
