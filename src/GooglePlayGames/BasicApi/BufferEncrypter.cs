namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Define a callback that:. 
    /// Encrypts cyphertext if encrypt is true,
    /// otherwise it decrypts it.
    /// </summary>
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
