/*
 * Marks a chapter-screen object as a lesson or game with a numeric ID. isSameElementMetadata
 * matches it against actions and requires both the ID and the type to be equal. In edit mode,
 * setting tryToResolve makes the next Update derive the type and ID from the object's name and
 * then clear the flag.
 */
using UnityEngine;
using System;

namespace SelbeRio.Interface.CapitolInterface
{
    [ExecuteInEditMode]
    public class Element : MonoBehaviour, IElement
    {
        public CapElementType type;
        public int ElementID;

        public bool tryToResolve = false;

        public CapElementType getElementType()
        {
            return type;
        }

        public bool isSameElementMetadata(IElement b)
        {
            if (b == null)
                return false;
            return b.getElementID() == this.ElementID && b.getElementType() == this.type;
        }
        
        void Update()
        {
            if (tryToResolve)
            {
                if (this.name.ToLower().Contains("lesson") || this.name.ToLower().Contains("part"))
                {
                    this.type = CapElementType.LESSON;
                    this.gameObject.AddComponent<BoxCollider2D>();
                }
                // This check runs after the lesson check, so a name containing both "lesson" and
                // "game" ends up as GAME with both colliders added.
                if (this.name.ToLower().Contains("game") || this.name.ToLower().Contains("joc"))
                {
                    this.type = CapElementType.GAME;
                    this.gameObject.AddComponent<CircleCollider2D>();
                }

                try
                {
                    // Only the last character of the name is read, so "game12" gives 2. A
                    // non-digit leaves ElementID unchanged.
                    this.ElementID = int.Parse(this.name.ToCharArray()[this.name.Length - 1].ToString());
                }
                catch
                { }
                this.tryToResolve = false;
            }
        }

        public int getElementID()
        {
            return ElementID;
        }
    }
}
