/*
 * Checks the MD5 extension, the JSON form of a cached event batch, the fields built from an
 * exception report, and the checks in CollectionInitInfo.CheckValid.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SOLLEVO.InfoCollection;
using SOLLEVO.InfoCollection.Environments;
using SOLLEVO.InfoCollection.Extensions;
using Xunit;

public class ReportDataTests
{
    /// <summary>
    /// Compared with a fixed upper-case hex digest, so any change in how the text is hashed or
    /// formatted changes the result.
    /// </summary>
    [Fact]
    public void SignatureIsUpperCaseMd5OfTimeAndSecret() =>
        Assert.Equal("F5D4DE5009FD85C3BA882FE20DE4201B", ("&time=1700000000000&appSecret=s3").CreateMD5());

    [Fact]
    public void BatchEntryHoldsCodeTimeAndProperties()
    {
        var data = new EventReportData();
        var report = new EventReport("class_action", new Dictionary<string, string> { { "button", "ok" } });
        data.CacheReportEvent(report);
        // The serialized batch holds its events under "$sp"; each entry has "$code", "$ts" and the
        // event's own properties beside them.
        var entry = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(data))["$sp"][0];
        Assert.Equal("class_action", (string)entry["$code"]);
        Assert.Equal(report.ReportTimestamp, (long)entry["$ts"]);
        Assert.Equal("ok", (string)entry["button"]);
        // The timestamp must fall within 60000 of ConvertDateTimeInt's units before now.
        Assert.InRange(report.ReportTimestamp, DateTime.Now.ConvertDateTimeInt() - 60000, DateTime.Now.ConvertDateTimeInt());
    }

    [Fact]
    public void ErrorRecordHoldsNameStackAndMessage()
    {
        Exception thrown;
        // Throwing fills StackTrace, which an exception that was never thrown lacks.
        try { throw new InvalidOperationException("broken"); }
        catch (Exception e) { thrown = e; }
        var data = new ExceptionReportData(new ExceptionReport { Exception = thrown, Context = "UnhandledException" });
        Assert.Equal("InvalidOperationException", data.ExceptionName);
        // The stack text is the message, then " \r\n", then the stack trace.
        Assert.Equal("broken \r\n" + thrown.StackTrace, data.ExceptionStack);
        Assert.Equal("UnhandledException", data.Message);
        // A report with no exception gives a null name.
        Assert.Null(new ExceptionReportData(new ExceptionReport { Context = "x" }).ExceptionName);
    }

    [Theory]
    [InlineData("MyouAppId")]
    [InlineData("FridayAppId")]
    [InlineData("SundayAuthAppId")]
    [InlineData("SundayAuthAppSecret")]
    public void CheckValidRefusesEachMissingId(string missing)
    {
        // The full set passes; blanking one property to an empty string must throw with ParamName
        // equal to that property's name.
        var info = new CollectionInitInfo { MyouAppId = "m", FridayAppId = "f", SundayAuthAppId = "s", SundayAuthAppSecret = "k" };
        info.CheckValid();
        typeof(CollectionInitInfo).GetProperty(missing).SetValue(info, "");
        Assert.Equal(missing, Assert.Throws<ArgumentNullException>(() => info.CheckValid()).ParamName);
    }
}
