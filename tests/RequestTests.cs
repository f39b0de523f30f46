/*
 * Checks that a save log entry survives a JSON round trip, with malformed JSON giving null, and
 * that GET encoding turns headers into query parameters.
 */
using Xunit;

public class RequestTests
{
    [Fact]
    public void SaveLogInfoIsWrittenAndReadBackThroughJson()
    {
        // The escaped quotes in the description check that string escaping survives the round
        // trip.
        var info = new SaveLogInfo { description = "Level \"5\"", saveHash = "ab12", createdAt = 1700000000123L, format = 1 };

        SaveLogInfo back = SaveLogInfo.Deserialize(info.Serialize());

        Assert.Equal(info.description, back.description);
        Assert.Equal(info.saveHash, back.saveHash);
        Assert.Equal(info.createdAt, back.createdAt);
        Assert.Equal(1, back.format);
        Assert.Null(SaveLogInfo.Deserialize("{broken"));
    }

    [Fact]
    public void GetRequestKeepsEachHeaderPairAsItsOwnQueryParameter()
    {
        var request = new GetWealthRequest();
        request.AddHeader("uid", "7");
        request.AddHeader("lang", "en");

        WWWRequest get = WWWRequestEncoder.EncodeRequestWWWGet(request, "http://localhost/");

        // Only the prefix is compared, so whatever value r holds is not checked.
        Assert.StartsWith("?uid=7&lang=en&r=", get.www.uri.Query);
    }
}
