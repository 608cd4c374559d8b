/*
 * Turns a JSON string into a PacketBundle with LitJson, returning null for null or empty input and
 * also when parsing throws a JsonException, after logging the failure.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Packet Helper.
/// </summary>
public static class PacketHelper
{
    public static PacketBundle ParsePacketBundle(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }

        PacketBundle packetBundle = null;

        try
        {
            Debug.Log("json string : " + json);
            packetBundle = JsonMapper.ToObject<PacketBundle>(json);
        }
        catch (JsonException e)
        {
            Debug.LogError("JSON parsing failed" + e.Message);
        }

        return packetBundle;
    }
}
