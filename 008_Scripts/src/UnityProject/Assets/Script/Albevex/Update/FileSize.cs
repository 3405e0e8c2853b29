using UnityEngine;

namespace NordaVan.Albevex {
  public static class FileSize {
    public static readonly string [] FileSizeSuffixes = { "UNIT_FS_B", "UNIT_FS_KB", "UNIT_FS_MB", "UNIT_FS_GB", "UNIT_FS_TB", "UNIT_FS_PB", "UNIT_FS_EB", "UNIT_FS_ZB", "UNIT_FS_YB" };

    /// <summary>
    /// Splits a byte count into a base-1024 value and the suffix key for it, which is returned
    /// through unit. For example, 1536 bytes with 1 decimal place gives "1.5" and UNIT_FS_KB.
    /// </summary>
    public static string GetFormattedString(long fileSize, int decimalPlaces, out string unit) {
      unit = FileSizeSuffixes[0];
      if (decimalPlaces < 0) {
        decimalPlaces = 0;
      }

      // The logarithm is undefined for zero and negative sizes, so these are reported as 0 bytes.
      if (fileSize <= 0) {
        return string.Format("{0:n" + decimalPlaces.ToString() + "}", 0);
      }

      // Compute the positive exponent with base 1024
      int exponent = (int)Mathf.Log(fileSize, 1024);

      // Divide the size by the unit matching the exponent
      decimal divisor = (decimal)fileSize / (1L << (exponent * 10));

      // Clamp the exponent so that there's no overflow
      exponent = Mathf.Clamp(exponent, 0, FileSizeSuffixes.Length - 1);

      // Set the appropriate suffix
      unit = FileSizeSuffixes[exponent];

      // Omit decimals for bytes
      if (exponent == 0) {
        // A byte count is always whole, so extra decimals would only show zeros.
        decimalPlaces = 0;
      }

      return divisor.ToString("F" + decimalPlaces.ToString());
    }
  }
}
