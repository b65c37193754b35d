// Namespaces that Bootup imports and that hold nothing of the shipped helper.
namespace JalviNo.Dinner.WCT3.Service { }
namespace JalviNo.Dinner.WCT3.Service.Config { }
