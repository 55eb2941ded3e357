/*
 * Switches the stats screen between two tabs: page 0 shows totalPage and page 1 shows
 * singleRunPage. Each switch resets the roller with that tab's end Y, flips both labels and swaps
 * the active and inactive underlay meshes between the two tab buttons.
 */
using UnityEngine;

public class StatsPage : MonoBehaviour
{
    public Roller roller;
    public ShadowedTextMesh singleRunLabel;
    public MeshFilter singleRunMeshFilter;
    public ShadowedTextMesh totalLabel;
    public MeshFilter totalMeshFilter;
    public Mesh activeUnderlayMesh;
    public Mesh inactiveUnderlayMesh;
    public GameObject singleRunPage;
    public GameObject totalPage;
    int page;
    
    public void SwitchToFirstPageAction()
    {
        // page starts at 0, so this does nothing until the other tab has been chosen.
        if (page != 0)
        {
            page = 0;

            // End Y is set before Reset; it is 6.5 for this tab and 1 for the single-run tab.
            roller.SetEndY(6.5f);
            roller.Reset();

            // The page check means both labels flip exactly once per real change.
            singleRunLabel.Flip();
            totalLabel.Flip();

            singleRunMeshFilter.sharedMesh = inactiveUnderlayMesh;
            totalMeshFilter.sharedMesh = activeUnderlayMesh;

            totalPage.SetActive(true);
            singleRunPage.SetActive(false);
        }
    }

    public void SwitchToSecondPageAction()
    {
        if (page != 1)
        {
            page = 1;
            roller.SetEndY(1);
            roller.Reset();

            singleRunLabel.Flip();
            totalLabel.Flip();

            singleRunMeshFilter.sharedMesh = activeUnderlayMesh;
            totalMeshFilter.sharedMesh = inactiveUnderlayMesh;

            totalPage.SetActive(false);
            singleRunPage.SetActive(true);
        }
    }
}
