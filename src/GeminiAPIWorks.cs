/*
 * Plain serializable classes mirroring a chat request and reply: a request holds role-tagged
 * contents made of text parts, and a reply holds candidates, each wrapping one content.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;

[Serializable]
public class GeminiRequest
{
    public Content[] contents;
}

[Serializable]
public class Content
{
    public string role;
    public Part[] parts;
}

[Serializable]
public class Part
{
    public string text;
}

[Serializable]
public class GeminiResponse
{
    public Candidate[] candidates;
}

[Serializable]
public class Candidate
{
    public Content content;
}
