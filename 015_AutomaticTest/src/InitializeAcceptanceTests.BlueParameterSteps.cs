/*
 * Builds StepSample objects for scripted Blue Locate and Blue Read steps, each pairing a Content
 * caption with a StepParam. Every builder except BlueLocate_ClearModels takes the caller's
 * StepParam or a fresh one, sets one group of fields under BlueLocateTest,
 * BlueLocateToolParamTest, BlueReadTest or BlueReadToolParamTest, and returns a sample whose
 * Parameter is the result of Clone. A passed-in StepParam is written to directly, so a caller can
 * thread one instance through several builders and each later step carries the earlier settings
 * too. Each caption is one that GetColorOfTest maps to #1E90FF.
 */
using AutomaticTest.Model;
using System.Collections.ObjectModel;
using BeldeVia;

namespace AutomaticTest
{
    public partial class InitializeAcceptanceTests
    {
        /// <summary>
        /// Switches the locate model to layout mode and fills it with three fixed square layouts
        /// whose offset and side grow together: Layout1 at (0,0) with side 10, Layout2 at (20,20)
        /// with side 20, and Layout3 at (30,30) with side 30.
        /// </summary>
        public StepSample BlueLocate_EditLayoutModels(StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            // A supplied StepParam is used itself rather than copied, so the flags and layouts set
            // below also change the caller's object.
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            // IsNode is cleared while IsLayout is set, so the returned sample has layout mode on
            // and node mode off.
            stepParam.BlueLocateTest.IsNode = false;
            stepParam.BlueLocateTest.IsLayout = true;
            // A new collection replaces any layouts already on an existing StepParam instead of
            // adding to them.
            stepParam.BlueLocateTest.Layouts = new ObservableCollection<BlueLocateModel>();
            stepParam.BlueLocateTest.Layouts.Add(new BlueLocateModel()
            {
                Name = "Layout1",
                PosX = 0,
                PosY = 0,
                Width = 10,
                Height = 10
            });
            stepParam.BlueLocateTest.Layouts.Add(new BlueLocateModel()
            {
                Name = "Layout2",
                PosX = 20,
                PosY = 20,
                Width = 20,
                Height = 20
            });
            stepParam.BlueLocateTest.Layouts.Add(new BlueLocateModel()
            {
                Name = "Layout3",
                PosX = 30,
                PosY = 30,
                Width = 30,
                Height = 30
            });
            return new StepSample()
            {
                Content = @"Blue Locate Models",
                Parameter = stepParam.Clone(),
            };
        }

        /// <summary>
        /// Produces a step with a null Parameter, and unlike the other builders it neither reads
        /// nor changes a StepParam.
        /// </summary>
        public StepSample BlueLocate_ClearModels()
        {
            return new StepSample()
            {
                Content = "Clear Model For Blue",
                Parameter = null,
            };
        }

        /// <summary>
        /// Stores the network model name exactly as passed, with no check for null or empty text.
        /// </summary>
        public StepSample ParameterPanel_NetworkModel_BlueLocate(string networkModel, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.NetworkModel = networkModel;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Records whether orientation is on and leaves every other locate parameter as it was on
        /// the supplied or fresh StepParam.
        /// </summary>
        public StepSample ParameterPanel_Oriented_BlueLocate(bool isOriented, StepParam existedParma = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParma != null)
            {
                stepParam = existedParma;
            }
            stepParam.BlueLocateToolParamTest.IsOriented = isOriented;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Always sets the scale flag, but sets the scale mode only when scaling is on and a
        /// non-empty mode is given.
        /// </summary>
        public StepSample ParameterPanel_Scale_BlueLocate(bool isScaled, string scaleMode = null, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.IsScaled = isScaled;
            // For example, (false, "x") stores IsScaled false and keeps the existing ScaleMode,
            // and (true, "") sets IsScaled true but also keeps the existing ScaleMode.
            if (isScaled == true && scaleMode != null && scaleMode != string.Empty && scaleMode != "")
            {
                stepParam.BlueLocateToolParamTest.ScaleMode = scaleMode;
            }
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Stores the legacy flag for the locate tool, and this is the only field the step changes.
        /// </summary>
        public StepSample ParameterPanel_Legacy_BlueLocate(bool isLegacy, StepParam existedParma = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParma != null)
            {
                stepParam = existedParma;
            }
            stepParam.BlueLocateToolParamTest.IsLegacy = isLegacy;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// The epoch is written as given, so zero or negative values pass straight into the step.
        /// </summary>
        public StepSample ParameterPanel_Epoch_BlueLocate(int epoch, StepParam existedParma = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParma != null)
            {
                stepParam = existedParma;
            }
            stepParam.BlueLocateToolParamTest.Epoch = epoch;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Both rotation values are set in one step, so the sample carries RotationX and RotationY
        /// as a pair.
        /// </summary>
        public StepSample ParameterPanel_Rotation_BlueLocate(int rotateX, int rotateY, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.RotationX = rotateX;
            stepParam.BlueLocateToolParamTest.RotationY = rotateY;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Writes the aspect ratio for the locate tool, while ParameterPanel_AspectRatio_BlueRead
        /// writes the same setting to BlueReadToolParamTest.
        /// </summary>
        public StepSample ParamterPanel_AspectRatio_BlueLocate(double ratio, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.AspectRatio = ratio;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Sets Shear on the locate tool parameters only, and ParameterPanel_Shear_BlueRead does
        /// the same for the read tool.
        /// </summary>
        public StepSample ParameterPanel_Shear_BlueLocate(double shear, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.Shear = shear;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Flip is taken as free text, so which spellings are accepted is decided by whatever
        /// consumes the step, not by this builder.
        /// </summary>
        public StepSample ParameterPanel_Flip_BlueLocate(string flip, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.Flip = flip;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Luminance is stored as a double without range checks on the locate tool parameters.
        /// </summary>
        public StepSample ParameterPanel_Luminance_BlueLocate(double luminance, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.Luminance = luminance;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Contrast is stored as given and is separate from the inversion flag set by
        /// ParameterPanel_InvertContrast_BlueLocate.
        /// </summary>
        public StepSample ParameterPanel_Contrast_BlueLocate(double contrast, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.Contrast = contrast;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Sets only the contrast inversion flag, and leaves the contrast value from an earlier
        /// step on the same StepParam in place.
        /// </summary>
        public StepSample ParameterPanel_InvertContrast_BlueLocate(bool isInvert, StepParam existedParma = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParma != null)
            {
                stepParam = existedParma;
            }
            stepParam.BlueLocateToolParamTest.IsInvert = isInvert;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// This overload takes a double and sets the Scale value rather than the scale flag; an
        /// integer argument such as 2 binds here, because int converts implicitly to double but not
        /// to bool.
        /// </summary>
        public StepSample ParameterPanel_Scale_BlueLocate(double scale, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.Scale = scale;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Density is an integer here, written to the locate tool parameters without adjustment.
        /// </summary>
        public StepSample ParameterPanel_Density_BlueLocate(int density, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.Density = density;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Threshold is stored as a double exactly as passed.
        /// </summary>
        public StepSample ParameterPanel_Threshold_BlueLocate(double threshold, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.Threshold = threshold;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Precision is stored on the locate tool parameters, and the read builders have no
        /// counterpart.
        /// </summary>
        public StepSample ParameterPanel_Precision_BlueLocate(double precision, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.Precision = precision;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// The row argument becomes SizeRangeLow and high becomes SizeRangeHigh, so (0.5, 2.0)
        /// stores 0.5 and 2.0.
        /// </summary>
        public StepSample ParameterPanel_SizeRange_BlueLocate(double row, double high, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.SizeRangeLow = row;
            stepParam.BlueLocateToolParamTest.SizeRangeHigh = high;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// The feature filter is stored as free text on the locate tool parameters.
        /// </summary>
        public StepSample ParameterPanel_FeatureFilter_BlueLocate(string filter, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.FeatureFilter = filter;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Sets the feature size for the locate tool, and ParameterPanel_FeatureSize_BlueRead sets
        /// the same field on the read tool.
        /// </summary>
        public StepSample ParameterPanel_FeatureSize_BlueLocate(int size, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.FeatureSize = size;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Stores the colour channel number as given, with no bounds check.
        /// </summary>
        public StepSample ParameterPanel_ColorCh_BlueLocate(int ch, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueLocateToolParamTest.ColorCh = ch;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Locate)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Puts the read model into node mode and replaces Nodes with three nodes that step
        /// diagonally: Node1 at (0,0), Node2 at (1,1) and Node3 at (2,2).
        /// </summary>
        public StepSample BlueRead_EditNodeModels(StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            // Each of the three BlueRead_Edit builders sets one of IsNode, IsRegex and IsString to
            // true and the other two to false, so a chained StepParam ends in whichever mode was
            // applied last.
            stepParam.BlueReadTest.IsNode = true;
            stepParam.BlueReadTest.IsRegex = false;
            stepParam.BlueReadTest.IsString = false;
            // Replacing the collection drops nodes left by an earlier step on the same StepParam.
            stepParam.BlueReadTest.Nodes = new ObservableCollection<BlueReadModel>();
            stepParam.BlueReadTest.Nodes.Add(new BlueReadModel()
            {
                Name = "Node1",
                PosX = 0,
                PosY = 0,
            });
            stepParam.BlueReadTest.Nodes.Add(new BlueReadModel()
            {
                Name = "Node2",
                PosX = 1,
                PosY = 1,
            });
            stepParam.BlueReadTest.Nodes.Add(new BlueReadModel()
            {
                Name = "Node3",
                PosX = 2,
                PosY = 2,
            });
            return new StepSample()
            {
                Content = "Blue Read Models",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Switches to regex mode and stores the pattern, while Nodes from an earlier node-mode
        /// step stay on the object with IsNode cleared.
        /// </summary>
        public StepSample BlueRead_EditRegexModels(string regex, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueReadTest.IsNode = false;
            stepParam.BlueReadTest.IsRegex = true;
            stepParam.BlueReadTest.IsString = false;
            stepParam.BlueReadTest.Regex = regex;
            return new StepSample()
            {
                Content = "Blue Read Models",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Switches to string mode with the given length, and a Regex set by an earlier step is
        /// kept but no longer flagged.
        /// </summary>
        public StepSample BlueRead_EditStringModels(int length, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueReadTest.IsNode = false;
            stepParam.BlueReadTest.IsRegex = false;
            stepParam.BlueReadTest.IsString = true;
            stepParam.BlueReadTest.StringLength = length;
            return new StepSample()
            {
                Content = "Blue Read Models",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Follows the locate pattern but writes to BlueReadToolParamTest and captions the step
        /// Tool Parameter(Blue Read).
        /// </summary>
        public StepSample ParameterPanel_FeatureSize_BlueRead(int size, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueReadToolParamTest.FeatureSize = size;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Read)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Polarity is passed as free text and stored unchanged.
        /// </summary>
        public StepSample ParameterPanel_Polarity_BlueRead(string polarity, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueReadToolParamTest.Polarity = polarity;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Read)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// The border type string is written to the Border field.
        /// </summary>
        public StepSample ParameterPanel_BorderType_BlueRead(string border, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueReadToolParamTest.Border = border;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Read)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Stores the masking mode text as given.
        /// </summary>
        public StepSample ParameterPanel_MaskingMode_BlueRead(string masking, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueReadToolParamTest.MaskingMode = masking;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Read)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// The read tool's epoch is stored separately from the locate tool's epoch on the same
        /// StepParam.
        /// </summary>
        public StepSample ParameterPanel_Epoch_BlueRead(int epoch, StepParam existedParma = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParma != null)
            {
                stepParam = existedParma;
            }
            stepParam.BlueReadToolParamTest.Epoch = epoch;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Read)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Writes the aspect ratio to the read tool parameters only.
        /// </summary>
        public StepSample ParameterPanel_AspectRatio_BlueRead(double ratio, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueReadToolParamTest.AspectRatio = ratio;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Read)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Sets Shear for the read tool, and the locate tool's Shear is left as it was.
        /// </summary>
        public StepSample ParameterPanel_Shear_BlueRead(double shear, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueReadToolParamTest.Shear = shear;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Read)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Luminance for the read tool, stored as a double without checks.
        /// </summary>
        public StepSample ParameterPanel_Luminance_BlueRead(double luminance, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueReadToolParamTest.Luminance = luminance;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Read)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Contrast for the read tool, which is independent of its inversion flag.
        /// </summary>
        public StepSample ParameterPanel_Contrast_BlueRead(double contrast, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueReadToolParamTest.Contrast = contrast;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Read)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Only the read tool's inversion flag changes in this step.
        /// </summary>
        public StepSample ParameterPanel_InvertContrast_BlueRead(bool isInvert, StepParam existedParma = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParma != null)
            {
                stepParam = existedParma;
            }
            stepParam.BlueReadToolParamTest.IsInvert = isInvert;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Read)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Density for the read tool, stored as an integer exactly as passed.
        /// </summary>
        public StepSample ParameterPanel_Density_BlueRead(int density, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueReadToolParamTest.Density = density;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Read)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Threshold for the read tool, stored as given.
        /// </summary>
        public StepSample ParameterPanel_Threshold_BlueRead(double threshold, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueReadToolParamTest.Threshold = threshold;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Read)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Angle bounds are integers, unlike the double size ranges: row becomes AngleRangeLow and
        /// high becomes AngleRangeHigh, so (-10, 10) stores -10 and 10.
        /// </summary>
        public StepSample ParameterPanel_AngleRange_BlueRead(int row, int high, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueReadToolParamTest.AngleRangeLow = row;
            stepParam.BlueReadToolParamTest.AngleRangeHigh = high;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Read)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Same as the locate size range but written to the read tool, with row stored as
        /// SizeRangeLow.
        /// </summary>
        public StepSample ParameterPanel_SizeRange_BlueRead(double row, double high, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueReadToolParamTest.SizeRangeLow = row;
            stepParam.BlueReadToolParamTest.SizeRangeHigh = high;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Read)",
                Parameter = stepParam.Clone()
            };
        }

        /// <summary>
        /// Stores the read tool's feature filter text unchanged.
        /// </summary>
        public StepSample ParameterPanel_FeatureFilter_BlueRead(string filter, StepParam existedParam = null)
        {
            StepParam stepParam = new StepParam();
            if (existedParam != null)
            {
                stepParam = existedParam;
            }
            stepParam.BlueReadToolParamTest.FeatureFilter = filter;
            return new StepSample()
            {
                Content = "Tool Parameter(Blue Read)",
                Parameter = stepParam.Clone()
            };
        }
    }
}
