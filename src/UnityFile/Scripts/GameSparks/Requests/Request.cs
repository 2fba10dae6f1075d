using System;
using System.Reflection;
using System.Text.Json;
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine;

// A typed GameSparks event: sends the request data's public fields as the LogEvent's attributes
// and hands the reply's script data back as the response data.
public abstract class Request<TRequest, TRequestData, TResponseData>
    where TRequest : Request<TRequest, TRequestData, TResponseData>
{
    static readonly JsonSerializerOptions WithFields = new JsonSerializerOptions { IncludeFields = true };

    readonly string eventKey;

    protected Request(string eventKey)
    {
        this.eventKey = eventKey;
    }

    // Only the default GSInstance exists here.
    protected Request(GSInstance gsInstance, string eventKey) : this(eventKey)
    {
    }

    // Strings go as strings, whole numbers as numbers, anything else as JSON.
    public void Send(TRequestData requestData, Action<Response<TResponseData>> callback, bool durable = false)
    {
        LogEventRequest request = new LogEventRequest().SetEventKey(eventKey).SetDurable(durable);

        foreach (FieldInfo field in typeof(TRequestData).GetFields())
        {
            object value = field.GetValue(requestData);

            if (field.FieldType == typeof(string))
            {
                request.SetEventAttribute(field.Name, (string)value);
            }
            else if (field.FieldType == typeof(int) || field.FieldType == typeof(long))
            {
                request.SetEventAttribute(field.Name, Convert.ToInt64(value));
            }
            else
            {
                request.SetEventAttribute(field.Name, GSData.From(value));
            }
        }

        request.Send(response =>
        {
            if (response.HasErrors)
            {
                Debug.LogError(response.Errors.JSON);
            }

            string json = response.ScriptData == null ? "{}" : response.ScriptData.JSON;
            callback(new Response<TResponseData>(JsonSerializer.Deserialize<TResponseData>(json, WithFields)));
        });
    }
}
