/*
 * Logger instances are created through the static factory and each is tied to one Type. The first
 * construction in the process appends a blank-line separator to the shared log file, and each
 * Error call appends a timestamped entry naming that type and its level. Every instance shares the
 * static path, lock and initialization flag, so all loggers write to one file one append at a
 * time.
 */
using System;
using System.IO;

namespace DravoVanSoftware.Common.Data
{
    public class Logger
    {
	    private static string logPath = null;
	
	    /// <summary>
	    /// Returns a new logger for a particular class.
	    /// </summary>
	    public static Logger GetLogger(Type theClass)
	    {
		    Logger logger = new Logger(theClass);
		    return logger;
	    }
	
	    /// <summary>
	    /// With no path set, the getter creates a temp file once and returns its path, which is passed
	    /// straight to File.AppendAllText.
	    /// </summary>
	    public static string LogFilePath
	    {
		    get 
		    { 
			    if (logPath == null) 
				    logPath = System.IO.Path.GetTempFileName(); 
			    return logPath; 
		    }
		    set 
		    { 
			    logPath = value; 
		    }
	    }

	    public void Error(Exception ex)
	    {   LogMessage(theClass, Level.ERROR, ex.Message + Environment.NewLine + ex.StackTrace);
	    }
	    /// <summary>
	    /// Writes the caller's message, then the exception message, then its stack trace, each on
	    /// its own line.
	    /// </summary>
	    public void Error(string message, Exception ex)
	    {   LogMessage(theClass, Level.ERROR, message + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
	    }

	    private enum Level { DEBUG, INFO, WARN, ERROR, FATAL }
	    private Type theClass;
	    /// <summary>
	    /// This lock is shared by the constructor and LogMessage, so the one-time separator and
	    /// every entry from any logger are appended in turn rather than concurrently.
	    /// </summary>
	    private static object lockSynch = new string('.', 1);
	    private static bool bInitialized = false;
		
	    private Logger(Type theClass)
	    {
		    this.theClass = theClass;
		
		    lock (lockSynch) 
		    {
			    // The flag is tested inside the lock, so two loggers built at once still write the
			    // separator only once; if LogFilePath is reassigned later, that separator stays in
			    // the earlier file.
			    if (!bInitialized)
			    {
				    bInitialized = true;
				
				    string str = Environment.NewLine + Environment.NewLine;
				    File.AppendAllText(LogFilePath, str);				
			    }
		    }
	    }
	
	    private void LogMessage(Type theClass, Level level, string message)
	    {
		    lock (lockSynch) 
		    {
			    // An entry reads as date, time, the class name in brackets, a tab, the level name
			    // such as ERROR, a tab and the message, followed by a blank line.
			    string str = System.DateTime.Now.ToShortDateString() + " " + 
						    System.DateTime.Now.ToShortTimeString() + " [" + 
						    theClass.Name + "]\t" + level + "\t" + message +
						    Environment.NewLine + Environment.NewLine;
			    File.AppendAllText(LogFilePath, str);
		    }
	    }
    }
}
