/*
 * Maps a step caption to the colour string used to show it: White for general workspace, image,
 * tool and view steps, #32CD32 for Green steps, #FF4500 for Red, #1E90FF for Blue, and Black for
 * anything not listed. Matching is exact and case-sensitive, so a caption that differs in spacing
 * or casing falls to Black, and a null caption also reaches the default.
 */
namespace AutomaticTest
{
    public static class TestCaseHelper
    {
        /// <summary>
        /// Returns either a colour name or a six-digit hex RGB string; for example, "Tool
        /// Parameter(Blue Read)", the caption produced by the Blue Read parameter builders, gives
        /// #1E90FF.
        /// </summary>
        public static string GetColorOfTest(string content)
        {
            switch (content)
            { 
                // Captions for workspace, image, tool management, labelling, training and
                // processing all return White.
                case "Clone Workspace":
                    return "White";
                case "Revert Workspace":
                    return "White";
                case "Create Runtime Workspace":
                    return "White";
                case "New Workspace":
                    return "White";
                case "Open Workspace":
                    return "White";
                case "Save Workspace":
                    return "White";
                case "Close Workspace":
                    return "White";
                case "Import Workspace":
                    return "White";
                case "Export Workspace":
                    return "White";
                case "Delete Workspace":
                    return "White";
                case "Add Images":
                    return "White";
                case "Remove Images":
                    return "White";
                case "Rename Images":
                    return "White";
                case "Create Tool":
                    return "White";
                case "Select Tool":
                    return "White";
                case "Select Tool(Tool Chain)":
                    return "White";
                case "Remove Tool":
                    return "White";
                case "Export Tool":
                    return "White";
                case "Import Tool":
                    return "White";
                case "Clone Tool":
                    return "White";
                case "Multi Selection":
                    return "White";
                case "Select Image":
                    return "White";
                case "Move Scroll":
                    return "White";
                case "Label Views":
                    return "White";
                case "Accept Views":
                    return "White";
                case "Clear Views":
                    return "White";
                case "Train":
                    return "White";
                case "Process":
                    return "White";
                case "Filter":
                    return "White";
                case "ROI":
                    return "White";
                case "Set Training Views":
                    return "White";
                case "Database Overview":
                    return "White";
                // The plain Tool Parameter caption is White, and only the suffixed forms such as
                // Tool Parameter(Red HDM) get a group colour.
                case "Tool Parameter":
                    return "White";
                case "Sets":
                    return "White";
                case "Remove Sets":
                    return "White";
                case "Change Sets":
                    return "White";
                // The Green group covers the Green HDM and Green Focus parameter panels, switching
                // to those modes, and Resize.
                case "Tool Parameter(Green HDM)":
                    return "#32CD32";
                case "Tool Parameter(Green Focus)":
                    return "#32CD32";
                case "Change to Green Focus":
                    return "#32CD32";
                case "Change to Green HDM":
                    return "#32CD32";
                case "Resize":
                    return "#32CD32";
                // The Red group covers the parameter panels, the mode switches and Edit Regions,
                // and all of them return #FF4500.
                case "Tool Parameter(Red Focus)":
                    return "#FF4500";
                case "Tool Parameter(Red HDM)":
                    return "#FF4500";
                case "Change to Red Unsupervised":
                    return "#FF4500";
                case "Change to Red Supervised":
                    return "#FF4500";
                case "Change to Red HDM":
                    return "#FF4500";
                case "Edit Regions":
                    return "#FF4500";
                // The Blue group covers both tool parameter panels, the model editors and the
                // model import, export and clear steps, including the Clear Model For Blue caption
                // made by BlueLocate_ClearModels.
                case "Tool Parameter(Blue Locate)":
                    return "#1E90FF";
                case "Tool Parameter(Blue Read)":
                    return "#1E90FF";
                case "Blue Locate Models":
                    return "#1E90FF";
                case "Blue Read Models":
                    return "#1E90FF";
                case "Create Blue Feature":
                    return "#1E90FF";
                case "Clear Model For Blue":
                    return "#1E90FF";
                case "Export Model For Blue":
                    return "#1E90FF";
                case "Import Model For Blue":
                    return "#1E90FF";
                // The down-stream and training-set captions come after the coloured groups but
                // still return White.
                case "Tool Chain(Down Stream)":
                    return "White";
                case "ROI(Down Stream)":
                    return "White";
                case "Add Views to Training Set":
                    return "White";
                case "Remove Views to Training Set":
                    return "White";
                case "Expert":
                    return "White";
                case "View Inspector":
                    return "White";
                // Black is returned only for captions not listed above, such as a misspelled one.
                default:
                    return "Black";
            }
        }
    }
}
