// Stand-in for the application that loads the plug-ins: the Weather menu.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Host
{
    public partial class MainForm
    {
        /// <summary>
        /// One command per weather provider: it asks for the place of the selected activity
        /// (prefilled with its location), lets the provider find it, keeps the found name as the
        /// activity's location, and shows the forecast of the activity's day.
        /// </summary>
        partial void JoinWeather()
        {
            ToolStripMenuItem weather = AddMenu("&Weather");
            foreach (IExtendWeatherProviders extension in pluginHost.Extensions<IExtendWeatherProviders>())
            {
                foreach (IWeatherProvider provider in extension.WeatherProviders)
                {
                    IWeatherProvider source = provider;
                    weather.DropDownItems.Add("Forecast from " + source.Name + "...", null, delegate { ShowForecast(source); });
                }
            }
            if (weather.DropDownItems.Count == 0)
            {
                weather.DropDownItems.Add("(none)").Enabled = false;
                return;
            }
            ToolStripMenuItem fahrenheit = new ToolStripMenuItem("Temperatures in Fahrenheit");
            fahrenheit.CheckOnClick = true;
            fahrenheit.CheckedChanged += delegate
            {
                ((SystemPreferences)application.SystemPreferences).TemperatureUnits = fahrenheit.Checked ? Temperature.Units.Fahrenheit : Temperature.Units.Celsius;
            };
            weather.DropDownItems.Add(new ToolStripSeparator());
            weather.DropDownItems.Add(fahrenheit);
        }

        private void ShowForecast(IWeatherProvider provider)
        {
            IActivity activity = activityList.SelectedItems != null && activityList.SelectedItems.Count > 0 ? activityList.SelectedItems[0] as IActivity : null;
            if (activity == null)
            {
                MessageDialog.Show("Select an activity first.", "Weather");
                return;
            }
            string location = AskLocation(activity.Location);
            if (location == null)
                return;
            if (!provider.ResolveLocation(ref location))
            {
                status.Text = "Weather: no place found";
                return;
            }
            if (activity.Location != location)
            {
                activity.Location = location;
                ShowDetail();
            }

            DateTime day = activity.StartTime.ToLocalTime().Date;
            DayForecastInfo forecast;
            try
            {
                forecast = provider.GetForecast(location, day);
            }
            catch (Exception e)
            {
                MessageDialog.Show("The forecast could not be fetched: " + e.Message, "Weather");
                return;
            }
            string text = forecast == null
                ? "No forecast for " + location + " on " + day.ToLongDateString() + "."
                : ForecastText(location, day, forecast, ((SystemPreferences)application.SystemPreferences).TemperatureUnits);
            status.Text = "Weather: " + text.Replace(Environment.NewLine, "; ");
            MessageDialog.Show(text, "Weather");
        }

        /// <summary>
        /// The place, the day, low and high in the given units ("?" when unknown) and the
        /// conditions with the text the provider did not classify.
        /// </summary>
        public static string ForecastText(string location, DateTime day, DayForecastInfo forecast, Temperature.Units units)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine(location + ", " + day.ToLongDateString());
            text.AppendLine("Low " + TemperatureText(forecast.LowCelsius, units) + ", high " + TemperatureText(forecast.HighCelsius, units));
            text.Append(WeatherConditions.Label(forecast.Conditions));
            if (!string.IsNullOrEmpty(forecast.ConditionsText))
                text.Append(" (" + forecast.ConditionsText + ")");
            return text.ToString();
        }

        private static string TemperatureText(float celsius, Temperature.Units units)
        {
            if (float.IsNaN(celsius))
                return "?";
            return Temperature.ToString(Temperature.Convert(celsius, Temperature.Units.Celsius, units), units, "0u");
        }

        /// <summary>
        /// Asks where the activity took place; null when cancelled or left blank.
        /// </summary>
        private string AskLocation(string location)
        {
            using (Form form = new Form())
            {
                form.Text = "Weather";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ClientSize = new Size(340, 96);
                Label label = new Label();
                label.Text = "Place of the activity:";
                label.SetBounds(12, 12, 316, 18);
                System.Windows.Forms.TextBox box = new System.Windows.Forms.TextBox();
                box.Name = "location";
                box.Text = location;
                box.SetBounds(12, 32, 316, 22);
                System.Windows.Forms.Button ok = new System.Windows.Forms.Button();
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.SetBounds(172, 64, 75, 24);
                System.Windows.Forms.Button cancel = new System.Windows.Forms.Button();
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                cancel.SetBounds(253, 64, 75, 24);
                form.Controls.AddRange(new Control[] { label, box, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog(this) != DialogResult.OK || box.Text.Trim().Length == 0)
                    return null;
                return box.Text.Trim();
            }
        }
    }
}
