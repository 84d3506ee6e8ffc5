/*
 * Spawns a TextMesh at the given position with the given colour and a font loaded from Resources,
 * then pushes it up and right with a physics force.
 */
using UnityEngine;

namespace SelbeRio.Visual {
    public class FloatingText : MonoBehaviour
    {

        public FloatingText(){

        }

    	public static void makeFloatingText(string text, Vector3 position, Color color, string font){
            GameObject textObj = new GameObject("floatingT");
            textObj.transform.position = position;
            TextMesh tx = textObj.AddComponent<TextMesh>();
            tx.color = color;
            tx.font = Resources.Load(font, typeof(Font)) as Font;
            // Must be added before Geom.launchObj, which throws without a Rigidbody2D.
            textObj.AddComponent<Rigidbody2D>();
            tx.text = text;
            // Aims three text widths right and three heights up; after normalising, only that
            // aspect remains, with force 40.
            Geom.launchObj(textObj,
                textObj.transform.position,
                new Vector3(textObj.transform.position.x + (tx.GetComponent<Renderer>().bounds.size.x*3),
                textObj.transform.position.y + (tx.GetComponent<Renderer>().bounds.size.y*3),
                textObj.transform.position.z),
                40f);
        }
    }
}
