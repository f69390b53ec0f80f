/*
 * Runs the element store from the caller's side through the support and factory wrappers that
 * HRTools hands out, after HRAppCtrl.Init has been given the command-line arguments. Each step
 * feeds the next: the element names returned by CreateElement are the keys for the later reads,
 * save, search and link. Every result is printed to the console.
 */
using System;
using vallera.element_manager;
using vallera.system;
using vallera.ws_wrapper;

namespace elements
{
    /// <summary>
    /// The element store from a caller's side, against the folders of its own config (-confFile):
    /// data update, two Car elements, entries set and saved, a search, a link.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            HRAppCtrl.Init(args, null);
            string user = "example", corp = "Example";
            HRSupportWrapper support = HRTools.GetHRSupportWS();
            HRElemFactoryWrapper factory = HRTools.GetHRElemFactoryWS();

            Console.WriteLine("Data version before update: " + support.PerformUpdate(user, corp));

            string first = factory.CreateElement("Car", user, corp, null);
            string second = factory.CreateElement("Car", user, corp, null);
            Console.WriteLine("Created " + first + " and " + second);

            // The bytes from GetElementUI are parsed into a local HRElementImpl, and its three
            // edits are sent back by the SaveElementUI call below as reserialised bytes.
            HRElementImpl car = new HRElementImpl(factory.GetElementUI(first));
            car.SetEntryValueAt("HRE/Car/Model", "Roadster");
            car.SetEntryValueAt("HRE/Car/Seats", "2");
            car.SetEntryValueAt("HRE/Car/WheelList", "4");
            factory.SaveElementUI(user, first, car.SerialiseHRElementImpl(), null);
            // Reloaded from the factory so that the printed values and revision are the ones the
            // store kept after the save, not those of the edited copy.
            car = new HRElementImpl(factory.GetElementUI(first));
            Console.WriteLine(first + ": Model=" + car.GetEntryValueAt("HRE/Car/Model") + " Seats=" +
                car.GetEntryValueAt("HRE/Car/Seats") + " Wheels=" + car.GetEntryValueAt("HRE/Car/WheelList") +
                " Revision=" + car.GetRevision());

            // Each inner array pairs an entry path with the value it must have, so this asks for
            // the Car elements of corp Example whose Model is Roadster.
            string[] found = factory.GetElementFilesContainingEntryUI2(new string[] { "Car" },
                new string[][] { new string[] { "HRE/Car/Model", "Roadster" } }, corp);
            Console.WriteLine("Cars with Model=Roadster: " + string.Join(", ", found));

            // Links first to second under the name sibling, the same name that
            // GetElementFilesLinkedTo is given on the next line.
            factory.CreateLink1to1Element(first, second, "sibling", user, corp, null);
            Console.WriteLine("Linked to " + first + " as sibling: " + string.Join(", ", factory.GetElementFilesLinkedTo(first, "sibling")));
            Console.WriteLine("Corps: " + string.Join(", ", support.GetAllCorps()));
        }
    }
}
