/*
 * Pairs an HTTP.Request with an outsig string; the constructors choose GET for a bare URL and POST
 * for form or raw byte bodies.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using HTTP;
using UnityEngine;

public class WWWRequest
{
	internal String outsig;
	internal HTTP.Request www;
	//Request
	public WWWRequest(String url, String outsig)
	{
		this.outsig = outsig;
		www = new HTTP.Request("get",url);		
	}

	//Form Seq
	public WWWRequest(String url, WWWForm form, String outsig)
	{
		this.outsig = outsig;
		www = new HTTP.Request("post", url, form);
	}

	//UploadData
	public WWWRequest(String url, byte[] postData, String outsig)
	{
		this.outsig = outsig;
		www = new HTTP.Request("post", url, postData);
	}

    //extra headers
    public WWWRequest(String url, byte[] postData, Hashtable headers, String outsig)
    {
	    this.outsig = outsig;
        www = new HTTP.Request("post", url, postData);
        // Each header key must be a string or the cast throws; values are sent through ToString.
        var enumerator = headers.GetEnumerator();
        while (enumerator.MoveNext()) {
            www.AddHeader((string)enumerator.Key, enumerator.Value.ToString());
        }
    }
}
