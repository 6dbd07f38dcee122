/*
 * Tests the FleXML message builder, the catalogue of actions and the icon key lookup. The message
 * test checks both the XML text of a command and the framed bytes built from it: a header element,
 * a NUL, the XML, a NUL and zero padding. The other tests pin the action count per kind and the
 * mapping from state and item type to icon keys.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using TORDABEX.SPC.Common.Commands;
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.FleXML;
using Xunit;
using static TORDABEX.SPC.Common.Definitions.SPCCommonDefinitions;

namespace TORDABEX.SPC.Tests
{
    public class CommonFleXMLTests
    {
        [Fact]
        public void FleXMLMessageHoldsCommandAndFramesItWithHeader()
        {
            var msg = new FleXMLMessage("CMD_SET_CLOCK", "user1", "pw1");
            msg.AddCommandAttribute("AREA_ID", 3);
            msg.AddCommandAttribute("NAME", "x");
            msg.AddCommandAttribute("TIME", new DateTime(2021, 2, 3, 14, 5, 9));

            XElement root = XDocument.Parse(msg.XMLString).Root;
            Assert.Equal("FLEXML_CMD", root.Name.LocalName);
            Assert.Equal("1.0", (string)root.Attribute("VER"));
            Assert.Equal("user1", (string)root.Attribute("PANEL_USERNAME"));
            Assert.Equal("pw1", (string)root.Attribute("PANEL_PASSWORD"));
            // Single throws when the root has no child or more than one, so all attributes must
            // land on one command element named after the command.
            XElement cmd = root.Elements().Single();
            Assert.Equal("CMD_SET_CLOCK", cmd.Name.LocalName);
            Assert.Equal("3", (string)cmd.Attribute("AREA_ID"));
            Assert.Equal("x", (string)cmd.Attribute("NAME"));
            // The DateTime attribute is written as hours, minutes, seconds, day, month and
            // four-digit year, with no separators.
            Assert.Equal("14050903022021", (string)cmd.Attribute("TIME"));

            byte[] bytes = msg.BytesToBeSent;
            // The framed message is padded to a whole number of 16-byte blocks.
            Assert.Equal(0, bytes.Length % 16);
            string text = Encoding.UTF8.GetString(bytes);
            // Splitting on NUL gives the header, the XML and then the padding, which is also NULs.
            string[] parts = text.Split('\0');
            XElement header = XElement.Parse(parts[0]);
            Assert.Equal("FLEXML", header.Name.LocalName);
            Assert.Equal(msg.XMLString.Length, (int)header.Attribute("XML_LEN"));
            Assert.Equal(msg.XMLString.Length, (int)header.Attribute("XML_CLEN"));
            // XML_CRC is the CRC-32 of the XML's ASCII bytes, written as an unsigned decimal.
            Assert.Equal(System.IO.Hashing.Crc32.HashToUInt32(Encoding.ASCII.GetBytes(msg.XMLString)), (uint)header.Attribute("XML_CRC"));
            Assert.Equal(msg.XMLString, parts[1]);
            // These are the bytes taken by the header, the XML and their two terminating NULs.
            // Everything after them is padding, which must be shorter than one block and all zero.
            int used = Encoding.UTF8.GetByteCount(parts[0] + "\0" + parts[1] + "\0");
            Assert.True(bytes.Length - used < 16);
            Assert.All(bytes.Skip(used), b => Assert.Equal(0, b));
        }

        [Fact]
        public void ActionsManagerListsEighteenDistinctActionsAndFindsById()
        {
            var actions = ActionsManager.GetActions();
            Assert.Equal(18, actions.Count);
            Assert.Equal(18, actions.Select(a => a.ActionId).Distinct().Count());
            Assert.Equal(6, actions.Count(a => a.Kind == SPCPanelKind));
            Assert.Equal(5, actions.Count(a => a.Kind == SPCAreaKind));
            Assert.Equal(5, actions.Count(a => a.Kind == SPCZoneKind));
            Assert.Equal(2, actions.Count(a => a.Kind == SPCOutputKind));

            var found = ActionsManager.GetActionData(ActionsManager.Action_Zone_Deisolate);
            Assert.Equal(SPCZoneKind, found.Kind);
            // An action's Command holds the name of the matching command enum value.
            Assert.Equal(ZoneCommands.Deisolate.ToString(), found.Command);
            Assert.Equal(AreaCommands.PartialSetB.ToString(), ActionsManager.GetActionData(ActionsManager.Action_Area_PartSetB).Command);
            Assert.Equal(PanelCommands.ArmForced.ToString(), ActionsManager.GetActionData(ActionsManager.Action_Panel_ArmForced).Command);
            // An id that is not in the catalogue gives null rather than throwing.
            Assert.Null(ActionsManager.GetActionData(Guid.NewGuid()));
        }

        [Fact]
        public void IconKeysEqualTheIconsFields()
        {
            Assert.Equal(Icons.Panel_Connected, GetIconKey(SPCState.Panel_Connected, SPCItemTypes.Panel));
            Assert.Equal(Icons.Panel_WithAlerts_A_Lot, GetIconKey(SPCState.Panel_WithAlerts_A_Lot, SPCItemTypes.Panel));
            Assert.Equal(Icons.Area_Partset_B, GetIconKey(SPCState.Area_PartSetB, SPCItemTypes.Area));
            Assert.Equal(Icons.Output_Set, GetIconKey(SPCState.Output_Set, SPCItemTypes.Output));
            Assert.Equal(Icons.Keyboard_Idle, GetIconKey(SPCState.Keyboard_Idle, SPCItemTypes.Keyboard));
            // For zones, the key depends on the detector type and not only on the state, so the
            // same open state gives different icons for a magnetic contact and a volumetric
            // detector.
            Assert.Equal(Icons.Zone_Volumetric_Armed, GetIconKey(SPCState.Zone_Set, DetectorTypes.Volumetric));
            Assert.Equal(Icons.Zone_Magnetic_Open, GetIconKey(SPCState.Zone_Open, DetectorTypes.MagneticContact));
            Assert.NotEqual(Icons.Zone_Magnetic_Open, GetIconKey(SPCState.Zone_Open, DetectorTypes.Volumetric));
        }
    }
}
