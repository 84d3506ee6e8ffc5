/*
 * Keeps a scene-wide singleton list of question strings; callers record a question with AddString
 * and check AlsoAsked to see whether it was recorded before.
 */
using System.Collections.Generic;
using UnityEngine;

public class AskedQuestions : MonoBehaviour {

    public List<string> askedStrings = new List<string>();

    public static AskedQuestions Instance { get; private set; }

    void Awake() {

        if (Instance != null && Instance != this) {
            Destroy(gameObject);
        } else {
            Instance = this;
        }

    }

    public void AddString(string question) {
        askedStrings.Add(question);
    }

    public bool AlsoAsked(string question) {
        return askedStrings.Contains(question);
    }

}
