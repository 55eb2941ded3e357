/*
 * Inspector-filled data for one cap set: id, name, price, head and board objects and two textures,
 * with no behaviour.
 */
using System;
using UnityEngine;

public class CapItemSet : MonoBehaviour
{
    public int id;
    public String setName;
    public Price price;
    public GameObject headItem;
    public Texture2D bootsTexture;
    public Texture2D capTexture;
    public GameObject boardItem;
}
