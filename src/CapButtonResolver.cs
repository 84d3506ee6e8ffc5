/*
 * Edit-mode setup step that turns numerically named children into chapter elements and then
 * removes itself. Children are sorted by number and alternate lesson, game, lesson, game. Each
 * lesson and the game after it share an ElementID, so children 1, 2, 3, 4 become lesson 1, game 1,
 * lesson 2, game 2. Lessons get a box collider and games get a circle collider.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SelbeRio.Interface.CapitolInterface;
using SelbeRio.Common;

[ExecuteInEditMode]
public class CapButtonResolver : MonoBehaviour {

    public void Awake()
    {
        List<GameObject> validCaps = new List<GameObject>();
        foreach (Transform child in this.gameObject.transform)
        {
            int val = 0;
            if (int.TryParse(child.name, out val))
            {
                validCaps.Add(child.gameObject);
            }
        }
        // Only this component is removed; the rest of Awake still runs in this call.
        DestroyImmediate(this);

        validCaps.Sort(compareNumberName);
        Debug.Log(ArrayUtils.ArrayToString(validCaps.ToArray()));
        int lastElementID = 1;
        for (int i = 0;i<validCaps.Count;i++)
        {
            GameObject cap = validCaps[i];
            Element element = cap.AddComponent<Element>();
            if (i == 0 || i % 2 == 0)
            {
                element.type = CapElementType.LESSON;
                element.ElementID = lastElementID;
                cap.AddComponent<BoxCollider2D>();
            }
            else
            {
                element.type = CapElementType.GAME;
                element.ElementID = lastElementID;
                cap.AddComponent<CircleCollider2D>();
                lastElementID += 1;
            }
        }
    }

    /// <summary>
    /// Orders by the numeric value of the name, so "10" comes after "9" rather than after "1".
    /// </summary>
    private int compareNumberName(GameObject a, GameObject b)
    {
        int na = int.Parse(a.name);
        int nb = int.Parse(b.name);

        if(na == nb)
        {
            return 0;
        }
        else if(na < nb)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }
}
