// Stand-in for the maker's ElbeZo_Office_Plugin_Library (not served): logging, settings, number formats,
// conversions and the job's fields, as DorveRo calls them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using ElbeZo_Office_Plugin_Library.Model;
using Newtonsoft.Json;

namespace ElbeZo_Office_Plugin_Library.Common {
    /// <summary>Appends log lines to ElbeZo.log under the root directory.</summary>
    public static class VPLogger {
        public static string LogFile => Settings.RootDirectory + "ElbeZo.log";
        public static void Info(string message) => Write("INFO  " + message);
        public static void Error(Exception e) => Write("ERROR " + e);

        private static void Write(string line) {
            lock (typeof(VPLogger)) {
                Directory.CreateDirectory(Settings.RootDirectory);
                File.AppendAllText(LogFile, DateTime.Now.ToString("s") + " " + line + Environment.NewLine);
            }
        }
    }

    public static class ExceptionPublisher {
        public static void PublishEx(Exception e) => VPLogger.Error(e);
    }

    /// <summary>The add-in's settings, read from the settings.json that ships beside it.</summary>
    public static class Settings {
        private static Dictionary<string, string> items;
        private static Dictionary<string, string> Items => items ?? (items = JsonConvert.DeserializeObject<Dictionary<string, string>>(
            File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json"))));

        public static string RootDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ElbeZo") + Path.DirectorySeparatorChar;
        public static string DocDateFormat => GetConfigValue("DocDateFormat");
        public static string GetConfigValue(string key) => Items.TryGetValue(key, out var value) ? value : null;
        public static object GetSettingItem(string key) => GetConfigValue(key);
        public static void SetSettingItem(string key, string value) => Items[key] = value;
    }

    public static class Essential {
        /// <summary>Each job's number format (a culture name), as the server hands it in.</summary>
        public static readonly Dictionary<string, string> CardNumberFormatModes = new Dictionary<string, string>();

        public static string GetCardNumberFormatMode(string jobId) => CardNumberFormatModes.TryGetValue(jobId, out var mode) ? mode : "en-US";
        public static string GetCurrencySymbol(string cardNumberFormatMode) => new CultureInfo(cardNumberFormatMode).NumberFormat.CurrencySymbol;
        public static bool IsNetworkConnected() => NetworkInterface.GetIsNetworkAvailable();
    }

    public static class Utils {
        public static string ConvertToYesNoBoolean(string value) => value.ConvertToBoolean() ? "Yes" : "No";
        public static int ConvertToInt(string value) => int.TryParse(value, out var number) ? number : 0;
    }

    public static class StringExtensions {
        private static readonly string[] Units = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten",
            "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen" };
        private static readonly string[] Tens = { "", "", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety" };
        private static readonly (long Size, string Name)[] Scales = { (1000000000, "billion"), (1000000, "million"), (1000, "thousand") };

        public static string ConvertToString(this string value) => value ?? "";
        public static bool IsNumeric(this string value) => double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out _);
        public static bool ConvertToBoolean(this string value) => new[] { "yes", "true", "1", "y" }.Contains((value ?? "").Trim().ToLowerInvariant());
        public static bool CheckList(this string value, string hashList) => hashList.Split('#').Contains(value);

        /// <summary>A number in the given culture's format (currency symbols allowed); 0 when it is none.</summary>
        public static double ConvertToDouble(this string value, string cardNumberFormatMode) =>
            double.TryParse(value, NumberStyles.Any, new CultureInfo(cardNumberFormatMode ?? ""), out var number) ? number : 0;

        /// <summary>A fraction as percentage text: "0.125" is "12.5%".</summary>
        public static string ToNormalPercentage(this string value) => value.EndsWith("%") ? value
            : (double.Parse(value, CultureInfo.InvariantCulture) * 100).ToString("0.##", CultureInfo.InvariantCulture) + "%";

        /// <summary>The whole part of a number in the job's format, in words.</summary>
        public static string ToWords(this string value, int jobId) {
            long number = (long)Math.Truncate(value.ConvertToDouble(Essential.GetCardNumberFormatMode(jobId.ToString())));
            return number < 0 ? "minus " + Words(-number) : Words(number);
        }

        private static string Words(long n) {
            if (n < 20) return Units[n];
            if (n < 100) return Tens[n / 10] + (n % 10 > 0 ? "-" + Units[n % 10] : "");
            if (n < 1000) return Units[n / 100] + " hundred" + (n % 100 > 0 ? " and " + Words(n % 100) : "");
            var scale = Scales.First(s => n >= s.Size);
            return Words(n / scale.Size) + " " + scale.Name + (n % scale.Size > 0 ? (n % scale.Size < 100 ? " and " : " ") + Words(n % scale.Size) : "");
        }
    }

    /// <summary>The fields of each job, as the server hands them in.</summary>
    public static class FieldFactory {
        private static readonly Dictionary<string, Dictionary<string, FieldBase>> jobs = new Dictionary<string, Dictionary<string, FieldBase>>();

        public static void Add(FieldBase field) => GetFields(field.JobID)[field.ID] = field;

        public static Dictionary<string, FieldBase> GetFields(string jobId) {
            if (!jobs.TryGetValue(jobId, out var fields)) jobs[jobId] = fields = new Dictionary<string, FieldBase>();
            return fields;
        }

        public static FieldBase GetField(string id, string jobId) => id != null && GetFields(jobId).TryGetValue(id, out var field) ? field : null;

        public static FieldBase GetField(string fieldName, string keyValue, string jobId) =>
            GetFields(jobId).Values.FirstOrDefault(f => f.FieldName == fieldName && (f.KeyId ?? "") == (keyValue ?? ""));
    }
}
