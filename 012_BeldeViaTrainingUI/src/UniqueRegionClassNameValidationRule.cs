using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
	/// <summary>
	/// Rejects a region class name that is blank, taken by another class, or only the current name
	/// with leading or trailing whitespace changed.
	/// </summary>
	public class UniqueRegionClassNameValidationRule : ValidationRule
	{
		public RegionEditorViewModelContainer RegionEditorViewModelContainer { get; set; }

		public static bool IsNewClassNameValidAndUnique(
			string currentClassName,
			string proposedClassName,
			IEnumerable<string> existingClassNames)
		{
			// The current name must be present; an empty one throws the same as null.
			if (string.IsNullOrEmpty(currentClassName))
			{
				throw new ArgumentNullException(nameof(currentClassName));
			}

			if (existingClassNames == null)
			{
				throw new ArgumentNullException(nameof(existingClassNames));
			}

			var proposedClassNameTrimmed = proposedClassName?.Trim();

			// The proposed class name must not be null, whitespace, or empty.
			var isNullOrWhitespace = string.IsNullOrEmpty(proposedClassNameTrimmed);

			// The proposed class name must not match any existing class name unless the proposed class
			// name matches the current class name.
			var matchesExistingButNotCurrentClassName =
				existingClassNames.Any(className => className.Trim() == proposedClassNameTrimmed) &&
				proposedClassName != currentClassName;

			// The proposed class name must not simply have whitespace added or removed from the start or
			// end of the old name.
			var hasAllowableCharactersAddedOrRemoved =
				proposedClassName != proposedClassNameTrimmed &&
				proposedClassNameTrimmed == currentClassName.Trim();


			// Valid only when none of the three failure conditions holds.
			var isNewClassNameValidAndUnique =
				!(isNullOrWhitespace            ||
				  matchesExistingButNotCurrentClassName ||
				  hasAllowableCharactersAddedOrRemoved);


			return isNewClassNameValidAndUnique;
		}

		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			if (!(value is string))
			{
				throw new ArgumentException(nameof(value));
			}

			// RegionEditorViewModelContainer and its ViewModel must be set before validation runs,
			// or this throws.
			var vm = RegionEditorViewModelContainer.ViewModel;
			var proposedClassName = (string)value;

			var existingClassNames = vm.KnownClasses.Select(
				knownClass => knownClass.ClassName);

			var isNewClassNameValidAndUnique = IsNewClassNameValidAndUnique(
				vm.SelectedClass.ClassName,
				proposedClassName,
				existingClassNames);


			if (!isNewClassNameValidAndUnique)
			{
				// The rejected text is returned as the error content.
				return new ValidationResult(false, proposedClassName);
			}

			return ValidationResult.ValidResult;
		}
	}
}
