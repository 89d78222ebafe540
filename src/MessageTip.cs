/*
 * Holds one message text and its category, which is System by default.
 */
using UnityEngine;

class MessageTip
{
    public enum MessageType
    {
        System,     
        Get,        
        Lose,       
    }
    public MessageType mType = MessageType.System;
    public string mMessage = string.Empty;
}
