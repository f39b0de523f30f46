/*
 * Exception that carries a numeric code and error text, set directly or copied from an
 * ErrorResponse, and printed as "Code: …, Error: …".
 */
using System;
using UnityEngine;

public class ErrorException : Exception
{
	public int code;
	public String error;

	public ErrorException()
	{
	}

	public ErrorException(ErrorResponse errorResponse)
	{
		code = errorResponse.code;
		error = errorResponse.error;
	}

	public override String ToString()
	{
		return String.Format("Code: {0}, Error: {1}", code, error);
	}


    public ErrorException(int code, string error)
    {
        this.code = code;
        this.error = error;
    }
}
