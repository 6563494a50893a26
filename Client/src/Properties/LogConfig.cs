// log4net reads log4net.config beside the program when DBHelper.LogHelper first asks for its logger.
[assembly: log4net.Config.XmlConfigurator(ConfigFile = "log4net.config", Watch = true)]
