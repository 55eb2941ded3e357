/*
 * Fills a scrolling list of row objects from a ranking. Rows are reused across calls, and more are
 * instantiated only when the ranking needs them. An entry flagged emptyLineAfter takes an extra
 * hidden row as a spacer, so later entries land one row further down. In non-contest rankings, the
 * shared cup transforms are moved onto the rows ranked 1 to 3. The scroll limits are then set from
 * the row count before Reset is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollingList : Roller {

    public GameObject itemPrefab;
    public List<RollingListItem> items;
    public Transform[] cups;

    public float nextItemY;
    public float itemHeight;

    public void Populate(Ranking ranking) {
        gameObject.SetActive(true);
        HideCups();

        // Contest lists start scrolled lower, and lower still for a Facebook user in an active
        // contest.
        if (ranking.isContest) {
            if (User.HasFB() && ranking.contestActive) { startY = -0.9f; }
            else { startY = -0.7f; }
        }
        else { startY = 0f; }

        var rankingItems = ranking.items;

        // New item for every ranking item
        for (int i = items.Count; i < rankingItems.Count; i++) {
            CreateItem();
        }

        int offset = 0;

        for (int i = 0; i < rankingItems.Count; i++) {
            int rank = rankingItems[i].rank;

            if (!ranking.isContest && rank < 4) {
                // Rank 1 takes cups[0], rank 2 takes cups[1], and so on.
                items[i + offset].SetCup(cups[rank - 1]);
            }
            items[i + offset].Paint(rankingItems[i], ranking.isContest);

            if (rankingItems[i].emptyLineAfter) {
                // Create a row for the spacer when every allocated row is already used.
                if (items.Count <= (rankingItems.Count + offset)) {
                  CreateItem();
                }
                offset += 1;
                // This row becomes the spacer: with a spacer after index 1, entry 2 is painted on
                // row 3.
                items[i + offset].Hide();
            }

        }

        // Hide empty items
        for (int i = (rankingItems.Count + offset); i < items.Count; i++) {
            items[i].Hide();
        }

        // Five rows fit without scrolling: 8 rows at itemHeight 0.5 give endY 1.5, and 4 rows
        // clamp to 0.
        endY = Mathf.Clamp((rankingItems.Count + offset - 5) * itemHeight, 0, float.MaxValue);
        Reset();
    }

    /// <summary>
    /// Each new row sits one itemHeight below the previous one.
    /// </summary>
    void CreateItem() {
        GameObject item = GameObject.Instantiate(itemPrefab) as GameObject;
        Transform tf = item.transform;
        tf.parent = this.tf;
        tf.localPosition = new Vector3(0, nextItemY, 0);
        nextItemY -= itemHeight;

        endY += itemHeight;

        items.Add(item.GetComponent<RollingListItem>());
    }

    /// <summary>
    /// Cups are reparented by SetCup, so hide them all before the new ranking reassigns them.
    /// </summary>
    void HideCups() {
        foreach (Transform tf in cups) {
            tf.gameObject.SetActive(false);
        }
    }

    public void Hide() { gameObject.SetActive(false); }

}
