// log4net takes its settings (appenders, levels) from the program's config file.
[assembly: log4net.Config.XmlConfigurator(Watch = true)]
