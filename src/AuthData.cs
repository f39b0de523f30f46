/*
 * Holds a login token and adds it to a request as a "loginToken" header; each WrapRequest call
 * appends another copy.
 */
using UnityEngine;

public class AuthData
{
    internal string loginToken;

    public AuthData(string loginToken)
    {
        this.loginToken = loginToken;
    }

    internal void WrapRequest(AbstractRequest request) 
    {
        request.AddHeader("loginToken", loginToken);
    }
}
