/*
 * Static math helpers for the filters: an unnormalized sinc, Hamming and Hanning window values,
 * and an iterative radix-2 FFT with its inverse. FFT reorders the input through a bit-reversed
 * index table and then runs log2(n) butterfly stages. IFFT reuses FFT by conjugating the input and
 * output and dividing by n.
 */
using System;

namespace Levfier.Proccessors
{
	/// <summary>
	/// 共通の数学処理
	/// </summary>
	public class CommonMath
	{
		/// <summary>
		/// sinc関数
		/// </summary>
		/// <param name="value">変数</param>
		/// <returns>sinc(x)の実数部</returns>
		public static double Sinc(double value)
		{
			if (0 == value)
			{
				// sin(x)/x tends to 1 at zero, so the limit is returned instead of dividing by
				// zero.
				return 1.0;
			}

			return System.Math.Sin(value) / value;
		}

		/// <summary>
		/// Hamming窓関数
		/// </summary>
		/// <param name="index">値</param>
		/// <param name="size">窓の大きさ</param>
		/// <returns>Hamming窓での値</returns>
		public static double GetHammingWindowValue(int index, int size)
		{
			// Index 0 gives 0.08 and index size/2 gives 1.0.
			return 0.54 - 0.46 * System.Math.Cos(System.Math.PI * 2 * index / size);
		}

		/// <summary>
		/// Hanning窓関数
		/// </summary>
		/// <param name="index">値</param>
		/// <param name="size">窓の大きさ</param>
		/// <returns>Hanning窓での値</returns>
		public static double GetHanningWindowValue(int index, int size)
		{
			return 0.5 - 0.5 * System.Math.Cos(System.Math.PI * 2 * index / size);
		}

		/// <summary>
		/// 高速フーリエ変換
		/// </summary>
		/// <param name="inputRe"></param>
		/// <param name="inputIm"></param>
		/// <param name="outputRe"></param>
		/// <param name="outputIm"></param>
		/// <param name="bitSize"></param>
		public static void FFT(double[] inputRe, double[] inputIm, out double[] outputRe, out double[] outputIm, int bitSize)
		{
			// bitSize is log2 of the transform length, and both inputs need at least 1 << bitSize
			// elements; for example, bitSize 3 reads 8.
			int fftSize = 1 << bitSize;

			int[] bitScArray = BitScrollArray(fftSize);

			outputRe = new double[fftSize];
			outputIm = new double[fftSize];

			//Normal Input
			for (int i = 0; i < fftSize; i++)
			{
				outputRe[i] = inputRe[bitScArray[i]];
				outputIm[i] = inputIm[bitScArray[i]];
			}

			for (int stage = 1; stage <= bitSize; stage++)
			{
				// Each stage merges blocks of 2^stage points. Half that size is the gap between a
				// butterfly's upper and lower elements, and the twiddle step angle is -pi divided
				// by that half.
				int lengthAfterDivideLength = 2 << (stage - 1);
				int halfOfLengthDivideLength = lengthAfterDivideLength >> 1;
				int sinBitCount = lengthAfterDivideLength >> 1;


				double tempRe = 1.0f;
				double tempIm = 0.0f;

				double cos = Math.Cos(System.Math.PI / sinBitCount);

				double sin = -Math.Sin(System.Math.PI / sinBitCount);

				// The twiddle starts at 1 and is rotated one step after each butterfly index, so
				// index k uses e^(-i*pi*k/half) in every block of the stage.
				for (int butterflyIndex = 0; butterflyIndex < halfOfLengthDivideLength; butterflyIndex++)
				{
					for (int upperIndex = butterflyIndex; upperIndex < fftSize; upperIndex += lengthAfterDivideLength)
					{
						int lowerIndex = upperIndex + sinBitCount;

						var tmpRe =
							outputRe[lowerIndex] * tempRe - outputIm[lowerIndex] * tempIm;
						var tmpIm =
							outputRe[lowerIndex] * tempIm + outputIm[lowerIndex] * tempRe;

						outputRe[lowerIndex] = outputRe[upperIndex] - tmpRe;
						outputIm[lowerIndex] = outputIm[upperIndex] - tmpIm;

						outputRe[upperIndex] = outputRe[upperIndex] + tmpRe;
						outputIm[upperIndex] = outputIm[upperIndex] + tmpIm;
					}
					var weRe = tempRe * cos - tempIm * sin;
					var weIm = tempRe * sin + tempIm * cos;
					tempRe = weRe;
					tempIm = weIm;

				}
			}
		}

		public static void IFFT(double[] inputRe, double[] inputIm, out double[] outputRe, out double[] outputIm, int bitSize)
		{
			double[] inputInvertedIm = new double[inputIm.Length];
			// n comes from inputIm's length, so that length is expected to equal 1 << bitSize for
			// the scaling to match the transform.
			double n = inputInvertedIm.Length;
			for (int i = 0; i < n; i++)
			{
				inputInvertedIm[i] = -inputIm[i];
			}

			FFT(inputRe, inputInvertedIm, out outputRe, out outputIm, bitSize);

			for (int i = 0; i < n; i++)
			{
				outputRe[i] = outputRe[i] / n;
				outputIm[i] = -outputIm[i] / n;
			}
		}

		private static int[] BitScrollArray(int arraySize)
		{
			var bitArray = new int[arraySize];
			// For size 8 the table grows as [0], [0,4], [0,4,2,6], [0,4,2,6,1,5,3,7]. Each pass
			// copies the existing entries with half the previous offset added, which gives
			// bit-reversed indices.
			int offsetNumber = arraySize / 2;
			bitArray[0] = 0;
			for (int i = 1; i < arraySize; i <<= 1)
			{
				for (int j = 0; j < i; j++)
				{
					bitArray[j + i] = bitArray[j] + offsetNumber;
				}
				offsetNumber /= 2;
			}
			return bitArray;
		}
	}
}
