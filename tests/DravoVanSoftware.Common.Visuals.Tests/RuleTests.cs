/*
 * Checks shared visuals helpers: collecting items from nested groups, picking a lone item of a
 * type, label lookup with a text fallback, building an HTTP request from proxy settings, and
 * loading every embedded resource. The two private classes let plain values be passed where the
 * grouping and internet-settings interfaces are expected.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Net;
using System.Reflection;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.Common.Visuals.Util;
using Xunit;

namespace DravoVanSoftware.Common.Visuals.Tests
{
    public class RuleTests
    {
        private class Group : IGroupedItem<string>
        {
            public IEnumerable<string> Items { get; set; }
            public IEnumerable<IGroupedItem<string>> SubGroups { get; set; }
        }

        private class Proxy : IInternetSettings
        {
            public bool UseProxy { get; set; }
            public string ProxyHost { get; set; }
            public int ProxyPort { get; set; }
            public string ProxyUsername { get; set; }
            public string ProxyPassword { get; set; }
        }

        [Fact]
        public void GroupedSelectionsYieldTheirItemsOnce()
        {
            Group inner = new Group { Items = new[] { "b", "c" } };
            Group outer = new Group { Items = new[] { "a" }, SubGroups = new[] { inner } };
            // The input holds the group, a loose "c" that repeats one inside the inner group, and
            // an int that is not a string.
            IList<string> items = CollectionUtils.GetAllContainedItemsOfType<string>(new object[] { outer, "c", 5 });
            Assert.Equal(new[] { "a", "b", "c" }, new SortedSet<string>(items));
            // The sorted set above would hide a repeated item, so this count of 3 is what proves
            // "c" came back once.
            Assert.Equal(3, items.Count);
            // With a non-string beside the string the result is null, while a collection of just
            // one string returns that string.
            Assert.Null(CollectionUtils.GetSingleItemOfType<string>(new object[] { "a", 5 }));
            Assert.Equal("a", CollectionUtils.GetSingleItemOfType<string>(new object[] { "a" }));
        }

        [Fact]
        public void LabelForItemFallsBackToTheItemText()
        {
            IList<LabeledItem<ImageFormat>> labels = new List<LabeledItem<ImageFormat>> {
                new LabeledItem<ImageFormat>(ImageFormat.Png, "PNG"), new LabeledItem<ImageFormat>(ImageFormat.Bmp, null) };
            // PNG has its own label, while Bmp's null label and Gif's missing entry both fall back
            // to the format's ToString.
            Assert.Equal("PNG", LabeledItem<ImageFormat>.LabelForItem(ImageFormat.Png, labels));
            Assert.Equal(ImageFormat.Bmp.ToString(), LabeledItem<ImageFormat>.LabelForItem(ImageFormat.Bmp, labels));
            Assert.Equal(ImageFormat.Gif.ToString(), LabeledItem<ImageFormat>.LabelForItem(ImageFormat.Gif, labels));
        }

        [Fact]
        public void ProxyIsUsedOnlyWithHostAndPort()
        {
            // The host has spaces on both sides, but the expected proxy address below has none.
            Proxy settings = new Proxy { UseProxy = true, ProxyHost = " proxy.local ", ProxyPort = 8080, ProxyUsername = "u", ProxyPassword = "p" };
            HttpWebRequest request = ConnectionUtils.CreateHttpWebRequest(settings, "http://127.0.0.1/", 30);
            WebProxy proxy = Assert.IsType<WebProxy>(request.Proxy);
            Assert.Equal(new Uri("http://proxy.local:8080/"), proxy.Address);
            Assert.Equal("u", ((NetworkCredential)proxy.Credentials).UserName);
            // The timeout argument is in seconds: 30 becomes 30000 milliseconds on the request.
            Assert.Equal(30000, request.Timeout);
            // With the port at 0 the request keeps the system default proxy, even though UseProxy
            // is on and a host is set.
            settings.ProxyPort = 0;
            Assert.Same(WebRequest.DefaultWebProxy, ConnectionUtils.CreateHttpWebRequest(settings, "http://127.0.0.1/", 1).Proxy);
        }

        [Fact]
        public void EveryResourceLoadsAndErrorTextsTakeTheirArgument()
        {
            // The resources class is not public, so it is found by name in the assembly that holds
            // DefaultTheme.
            Type resources = typeof(DefaultTheme).Assembly.GetType("DravoVanSoftware.Common.Properties.Resources");
            // The culture property is skipped because it stays null until set, and every other
            // static property must load a value.
            foreach (PropertyInfo property in resources.GetProperties(BindingFlags.Static | BindingFlags.NonPublic))
                if (property.PropertyType != typeof(System.Globalization.CultureInfo))
                    Assert.True(property.GetValue(null) != null, property.Name);
            Assert.Contains("chart.png", CommonResources.Text.ErrorText_FileExists("chart.png"));
            Assert.Contains("/nowhere", CommonResources.Text.ErrorText_FolderDoesntExist("/nowhere"));
            Assert.Contains(" ", CommonResources.Text.ErrorText_InvalidFileNameCharacters);
        }
    }
}
