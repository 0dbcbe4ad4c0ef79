// Replacement of the Common library's validators, written for this project from its callers. Each
// one throws an Excepcion with a Spanish message when its value is not valid.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Exceptions;

namespace Common.Validators
{
	public interface IValidator
	{
		void Validate();
	}

	/// <summary>
	/// Callers pass the label and the value in either order, so both must be filled: the one left
	/// empty is the value, and the other one names the field.
	/// </summary>
	public class ValidatorEmptyField : IValidator
	{
		private readonly string first;
		private readonly string second;

		public ValidatorEmptyField(string first, string second)
		{
			this.first = first;
			this.second = second;
		}

		public void Validate()
		{
			if (string.IsNullOrWhiteSpace(first) || string.IsNullOrWhiteSpace(second))
				throw new Excepcion("El campo " + (string.IsNullOrWhiteSpace(first) ? second : first) + " no puede estar vacío.", "Datos incompletos");
		}
	}

	public class ValidatorAmount : IValidator
	{
		private readonly float amount;
		private readonly string label;

		public ValidatorAmount(float amount, string label)
		{
			this.amount = amount;
			this.label = label;
		}

		public void Validate()
		{
			if (!(amount > 0))
				throw new Excepcion("El campo " + label + " debe ser un monto mayor a cero.", "Monto inválido");
		}
	}

	/// <summary>
	/// An Argentine CUIT: eleven digits, dashed as XX-XXXXXXXX-X or not, whose last digit is the
	/// check digit (weights 5,4,3,2,7,6,5,4,3,2, modulo 11).
	/// </summary>
	public class ValidatorCuit : IValidator
	{
		private static readonly int[] weights = { 5, 4, 3, 2, 7, 6, 5, 4, 3, 2 };
		private readonly string cuit;

		public ValidatorCuit(string cuit)
		{
			this.cuit = cuit;
		}

		public void Validate()
		{
			if (cuit == null || !Regex.IsMatch(cuit, @"^(\d{11}|\d{2}-\d{8}-\d)$"))
				throw new Excepcion("El CUIT debe tener 11 dígitos (XX-XXXXXXXX-X).", "CUIT inválido");
			int[] digits = cuit.Where(char.IsDigit).Select(c => c - '0').ToArray();
			int check = 11 - weights.Select((w, i) => w * digits[i]).Sum() % 11;
			if (check == 11)
				check = 0;
			if (check != digits[10])
				throw new Excepcion("El dígito verificador del CUIT no es correcto.", "CUIT inválido");
		}
	}

	public class ValidatorMaxLength : IValidator
	{
		private readonly string label;
		private readonly int max;
		private readonly string value;

		public ValidatorMaxLength(string label, int max, string value)
		{
			this.label = label;
			this.max = max;
			this.value = value;
		}

		public void Validate()
		{
			if (value != null && value.Length > max)
				throw new Excepcion("El campo " + label + " no puede superar los " + max + " caracteres.", "Dato demasiado largo");
		}
	}

	/// <summary>
	/// Checks a value against a pattern; the subclasses below give the pattern and the message.
	/// </summary>
	public abstract class ValidatorPattern : IValidator
	{
		private readonly string value;
		private readonly string pattern;
		private readonly string message;

		protected ValidatorPattern(string value, string pattern, string message)
		{
			this.value = value;
			this.pattern = pattern;
			this.message = message;
		}

		public void Validate()
		{
			if (value == null || !Regex.IsMatch(value, pattern))
				throw new Excepcion(message, "Dato inválido");
		}
	}

	public class ValidatorUser : ValidatorPattern
	{
		public ValidatorUser(string user)
			: base(user, @"^[A-Za-z0-9._\-]{3,}$", "El nombre de usuario debe tener al menos 3 caracteres, sólo letras, números, puntos o guiones.")
		{
		}
	}

	public class ValidatorPassword : ValidatorPattern
	{
		public ValidatorPassword(string password)
			: base(password, @"^\S{6,}$", "La contraseña debe tener al menos 6 caracteres y no puede contener espacios.")
		{
		}
	}

	public class ValidatorNombre : ValidatorPattern
	{
		public ValidatorNombre(string name)
			: base(name, @"^\p{L}[\p{L} '.\-]*$", "El nombre sólo puede contener letras y no puede estar vacío.")
		{
		}
	}

	public class ValidatorEmail : ValidatorPattern
	{
		public ValidatorEmail(string mail)
			: base(mail, @"^[^@\s]+@[^@\s]+\.[^@\s]+$", "La dirección de mail no es válida.")
		{
		}
	}

	public class ValidatorFolder : IValidator
	{
		private readonly string value;
		private readonly string label;

		public ValidatorFolder(string value, string label)
		{
			this.value = value;
			this.label = label;
		}

		public void Validate()
		{
			if (string.IsNullOrWhiteSpace(value) || value.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) >= 0)
				throw new Excepcion("El campo " + label + " no es un nombre de carpeta válido.", "Dato inválido");
		}
	}

	/// <summary>
	/// Validators kept to run together, in order, when Validate is called.
	/// </summary>
	public class ValidatorsQueue : IValidator
	{
		private readonly IValidator[] validators;

		public ValidatorsQueue(params IValidator[] validators)
		{
			this.validators = validators;
		}

		public void Validate()
		{
			ValidationHelper.Validate(validators);
		}
	}

	public static class ValidationHelper
	{
		public static void Validate(IValidator[] validators)
		{
			foreach (IValidator v in validators)
				v.Validate();
		}
	}
}
