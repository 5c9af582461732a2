/*
 * Encodes a Texture2D as a baseline JPEG file (JFIF, YCbCr 4:4:4, sequential, Huffman coded with
 * the standard Annex K tables). The Annex K quantisation tables are scaled by a quality of 1 to
 * 100. doEncoding reads the texture's pixels once and writes the whole file; GetBytes returns it.
 */
using System;
using UnityEngine;

public class JPGEncoder
{
	// Natural (row-major) index of the coefficient at each zigzag position.
	private static readonly int[] ZigZag = {
		 0,  1,  8, 16,  9,  2,  3, 10,
		17, 24, 32, 25, 18, 11,  4,  5,
		12, 19, 26, 33, 40, 48, 41, 34,
		27, 20, 13,  6,  7, 14, 21, 28,
		35, 42, 49, 56, 57, 50, 43, 36,
		29, 22, 15, 23, 30, 37, 44, 51,
		58, 59, 52, 45, 38, 31, 39, 46,
		53, 60, 61, 54, 47, 55, 62, 63
	};

	// Annex K.1 quantisation tables, natural order.
	private static readonly int[] StdLuminanceQuant = {
		16,  11,  10,  16,  24,  40,  51,  61,
		12,  12,  14,  19,  26,  58,  60,  55,
		14,  13,  16,  24,  40,  57,  69,  56,
		14,  17,  22,  29,  51,  87,  80,  62,
		18,  22,  37,  56,  68, 109, 103,  77,
		24,  35,  55,  64,  81, 104, 113,  92,
		49,  64,  78,  87, 103, 121, 120, 101,
		72,  92,  95,  98, 112, 100, 103,  99
	};

	private static readonly int[] StdChrominanceQuant = {
		17, 18, 24, 47, 99, 99, 99, 99,
		18, 21, 26, 66, 99, 99, 99, 99,
		24, 26, 56, 99, 99, 99, 99, 99,
		47, 66, 99, 99, 99, 99, 99, 99,
		99, 99, 99, 99, 99, 99, 99, 99,
		99, 99, 99, 99, 99, 99, 99, 99,
		99, 99, 99, 99, 99, 99, 99, 99,
		99, 99, 99, 99, 99, 99, 99, 99
	};

	// Annex K.3 Huffman tables: the number of codes of each length 1..16, then the symbols.
	private static readonly byte[] StdDCLuminanceBits = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
	private static readonly byte[] StdDCLuminanceValues = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };

	private static readonly byte[] StdDCChrominanceBits = { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
	private static readonly byte[] StdDCChrominanceValues = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };

	private static readonly byte[] StdACLuminanceBits = { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d };
	private static readonly byte[] StdACLuminanceValues = {
		0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12,
		0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07,
		0x22, 0x71, 0x14, 0x32, 0x81, 0x91, 0xa1, 0x08,
		0x23, 0x42, 0xb1, 0xc1, 0x15, 0x52, 0xd1, 0xf0,
		0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0a, 0x16,
		0x17, 0x18, 0x19, 0x1a, 0x25, 0x26, 0x27, 0x28,
		0x29, 0x2a, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39,
		0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49,
		0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59,
		0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69,
		0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79,
		0x7a, 0x83, 0x84, 0x85, 0x86, 0x87, 0x88, 0x89,
		0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98,
		0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7,
		0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6,
		0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5,
		0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4,
		0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda, 0xe1, 0xe2,
		0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea,
		0xf1, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
		0xf9, 0xfa
	};

	private static readonly byte[] StdACChrominanceBits = { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77 };
	private static readonly byte[] StdACChrominanceValues = {
		0x00, 0x01, 0x02, 0x03, 0x11, 0x04, 0x05, 0x21,
		0x31, 0x06, 0x12, 0x41, 0x51, 0x07, 0x61, 0x71,
		0x13, 0x22, 0x32, 0x81, 0x08, 0x14, 0x42, 0x91,
		0xa1, 0xb1, 0xc1, 0x09, 0x23, 0x33, 0x52, 0xf0,
		0x15, 0x62, 0x72, 0xd1, 0x0a, 0x16, 0x24, 0x34,
		0xe1, 0x25, 0xf1, 0x17, 0x18, 0x19, 0x1a, 0x26,
		0x27, 0x28, 0x29, 0x2a, 0x35, 0x36, 0x37, 0x38,
		0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48,
		0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58,
		0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68,
		0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78,
		0x79, 0x7a, 0x82, 0x83, 0x84, 0x85, 0x86, 0x87,
		0x88, 0x89, 0x8a, 0x92, 0x93, 0x94, 0x95, 0x96,
		0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5,
		0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4,
		0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3,
		0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2,
		0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda,
		0xe2, 0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9,
		0xea, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
		0xf9, 0xfa
	};

	private Texture2D texture;
	private ByteArray byteout = new ByteArray();

	// Scaled quantisation tables, natural order.
	private int[] YTable = new int[64];
	private int[] UVTable = new int[64];

	// Huffman codes indexed by symbol.
	private BitString[] YDC_HT;
	private BitString[] UVDC_HT;
	private BitString[] YAC_HT;
	private BitString[] UVAC_HT;

	// dctCos[u * 8 + x] = C(u) / 2 * cos((2x + 1) * u * pi / 16), the 1-D DCT basis.
	private float[] dctCos = new float[64];

	private float[] block = new float[64];
	private float[] dctTemp = new float[64];
	private float[] dctSums = new float[4];
	private float[] dctDiffs = new float[4];
	private int[] DU = new int[64];

	// Bits written but not yet sent as a whole byte (the low bitCount bits of bitBuffer).
	private int bitBuffer = 0;
	private int bitCount = 0;

	public JPGEncoder(Texture2D texture, float quality)
	{
		this.texture = texture;

		// The negated test also turns NaN into the lowest quality.
		if (!(quality >= 1)) quality = 1;
		if (quality > 100) quality = 100;

		initQuantTables((int)Math.Round(quality));
		initHuffmanTables();
		initDCT();
	}

	public void doEncoding()
	{
		byteout = new ByteArray();
		bitBuffer = 0;
		bitCount = 0;

		int width = texture.width;
		int height = texture.height;
		Color[] pixels = texture.GetPixels();

		// Colour planes in JPEG row order (top row first), level shifted to -128..127.
		float[] Y = new float[width * height];
		float[] U = new float[width * height];
		float[] V = new float[width * height];
		for (int row = 0; row < height; row++)
		{
			int src = (height - 1 - row) * width;
			int dst = row * width;
			for (int x = 0; x < width; x++)
			{
				Color c = pixels[src + x];
				float r = clampByte(c.r * 255f);
				float g = clampByte(c.g * 255f);
				float b = clampByte(c.b * 255f);
				Y[dst + x] = 0.299f * r + 0.587f * g + 0.114f * b - 128f;
				U[dst + x] = -0.168736f * r - 0.331264f * g + 0.5f * b;
				V[dst + x] = 0.5f * r - 0.418688f * g - 0.081312f * b;
			}
		}

		writeWord(0xFFD8); // SOI
		writeAPP0();
		writeDQT();
		writeSOF0(width, height);
		writeDHT();
		writeSOS();

		int DCY = 0;
		int DCU = 0;
		int DCV = 0;
		for (int by = 0; by < height; by += 8)
		{
			for (int bx = 0; bx < width; bx += 8)
			{
				loadBlock(Y, width, height, bx, by);
				DCY = processDU(YTable, DCY, YDC_HT, YAC_HT);
				loadBlock(U, width, height, bx, by);
				DCU = processDU(UVTable, DCU, UVDC_HT, UVAC_HT);
				loadBlock(V, width, height, bx, by);
				DCV = processDU(UVTable, DCV, UVDC_HT, UVAC_HT);
			}
		}

		// Fill the last byte with 1 bits.
		if (bitCount > 0)
		{
			int fill = 8 - bitCount;
			writeBits((1 << fill) - 1, fill);
		}

		writeWord(0xFFD9); // EOI
	}

	public byte[] GetBytes()
	{
		return byteout.GetAllBytes();
	}

	private static float clampByte(float value)
	{
		if (value < 0f) return 0f;
		if (value > 255f) return 255f;
		return value;
	}

	// Quality below 50 scales the tables by 5000 / quality percent, otherwise by 200 - 2 * quality.
	private void initQuantTables(int quality)
	{
		int scale = quality < 50 ? 5000 / quality : 200 - quality * 2;
		for (int i = 0; i < 64; i++)
		{
			YTable[i] = scaleQuant(StdLuminanceQuant[i], scale);
			UVTable[i] = scaleQuant(StdChrominanceQuant[i], scale);
		}
	}

	private static int scaleQuant(int value, int scale)
	{
		int q = (value * scale + 50) / 100;
		if (q < 1) q = 1;
		if (q > 255) q = 255;
		return q;
	}

	private void initHuffmanTables()
	{
		YDC_HT = computeHuffmanTable(StdDCLuminanceBits, StdDCLuminanceValues);
		UVDC_HT = computeHuffmanTable(StdDCChrominanceBits, StdDCChrominanceValues);
		YAC_HT = computeHuffmanTable(StdACLuminanceBits, StdACLuminanceValues);
		UVAC_HT = computeHuffmanTable(StdACChrominanceBits, StdACChrominanceValues);
	}

	// Canonical codes: consecutive values within a length, shifted left on each longer length.
	private static BitString[] computeHuffmanTable(byte[] bits, byte[] values)
	{
		BitString[] table = new BitString[256];
		int code = 0;
		int k = 0;
		for (int len = 1; len <= 16; len++)
		{
			for (int n = 0; n < bits[len - 1]; n++)
			{
				BitString bs = new BitString();
				bs.len = len;
				bs.val = code;
				table[values[k]] = bs;
				k++;
				code++;
			}
			code <<= 1;
		}
		return table;
	}

	private void initDCT()
	{
		for (int u = 0; u < 8; u++)
		{
			double cu = u == 0 ? Math.Sqrt(0.5) : 1.0;
			for (int x = 0; x < 8; x++)
			{
				dctCos[u * 8 + x] = (float)(cu / 2.0 * Math.Cos((2 * x + 1) * u * Math.PI / 16.0));
			}
		}
	}

	// Copies the 8x8 block at (bx, by) into block, repeating the last column and row past the edges.
	private void loadBlock(float[] plane, int width, int height, int bx, int by)
	{
		for (int y = 0; y < 8; y++)
		{
			int sy = Math.Min(by + y, height - 1);
			for (int x = 0; x < 8; x++)
			{
				int sx = Math.Min(bx + x, width - 1);
				block[y * 8 + x] = plane[sy * width + sx];
			}
		}
	}

	// Transforms block in place: rows first, then columns.
	private void fDCT()
	{
		for (int y = 0; y < 8; y++)
		{
			dct1D(block, y * 8, 1, dctTemp, y * 8, 1);
		}
		for (int u = 0; u < 8; u++)
		{
			dct1D(dctTemp, u, 8, block, u, 8);
		}
	}

	// 8-point DCT of the samples input[inStart + i * inStep], written to output[outStart + u * outStep].
	// Basis row u is symmetric about its middle for even u and antisymmetric for odd u, so even
	// frequencies need only the sums x[i] + x[7 - i] and odd ones the differences.
	private void dct1D(float[] input, int inStart, int inStep, float[] output, int outStart, int outStep)
	{
		for (int i = 0; i < 4; i++)
		{
			float a = input[inStart + i * inStep];
			float b = input[inStart + (7 - i) * inStep];
			dctSums[i] = a + b;
			dctDiffs[i] = a - b;
		}
		for (int u = 0; u < 8; u++)
		{
			float[] half = (u & 1) == 0 ? dctSums : dctDiffs;
			float sum = 0f;
			for (int i = 0; i < 4; i++)
			{
				sum += dctCos[u * 8 + i] * half[i];
			}
			output[outStart + u * outStep] = sum;
		}
	}

	// Encodes one 8x8 block of a component and returns its DC value for the next block's difference.
	private int processDU(int[] qtable, int DC, BitString[] HTDC, BitString[] HTAC)
	{
		fDCT();
		for (int i = 0; i < 64; i++)
		{
			int n = ZigZag[i];
			DU[i] = (int)Math.Round(block[n] / qtable[n]);
		}

		int diff = DU[0] - DC;
		int size = bitSize(diff);
		writeBits(HTDC[size]);
		writeBits(magnitudeBits(diff, size), size);

		int end = 63;
		while (end > 0 && DU[end] == 0) end--;

		int k = 1;
		while (k <= end)
		{
			int run = 0;
			while (DU[k] == 0)
			{
				run++;
				k++;
			}
			while (run >= 16)
			{
				writeBits(HTAC[0xF0]); // ZRL: sixteen zeros
				run -= 16;
			}
			size = bitSize(DU[k]);
			writeBits(HTAC[(run << 4) + size]);
			writeBits(magnitudeBits(DU[k], size), size);
			k++;
		}
		if (end != 63)
		{
			writeBits(HTAC[0x00]); // EOB
		}
		return DU[0];
	}

	// Number of bits needed for the magnitude of value (its JPEG category).
	private static int bitSize(int value)
	{
		if (value < 0) value = -value;
		int size = 0;
		while (value > 0)
		{
			size++;
			value >>= 1;
		}
		return size;
	}

	// Negative values are sent as value - 1 in size bits (one's complement of the magnitude).
	private static int magnitudeBits(int value, int size)
	{
		if (value < 0) value += (1 << size) - 1;
		return value;
	}

	private void writeBits(BitString bs)
	{
		writeBits(bs.val, bs.len);
	}

	// Writes the low len bits of value (len up to 16), most significant first, stuffing a 0 after
	// each 0xFF byte.
	private void writeBits(int value, int len)
	{
		bitBuffer = (bitBuffer << len) | (value & ((1 << len) - 1));
		bitCount += len;
		while (bitCount >= 8)
		{
			bitCount -= 8;
			int b = (bitBuffer >> bitCount) & 0xFF;
			byteout.writeByte((byte)b);
			if (b == 0xFF)
			{
				byteout.writeByte(0);
			}
		}
		bitBuffer &= (1 << bitCount) - 1;
	}

	private void writeWord(int value)
	{
		byteout.writeByte((byte)((value >> 8) & 0xFF));
		byteout.writeByte((byte)(value & 0xFF));
	}

	private void writeAPP0()
	{
		writeWord(0xFFE0);
		writeWord(16); // length
		byteout.writeByte((byte)'J');
		byteout.writeByte((byte)'F');
		byteout.writeByte((byte)'I');
		byteout.writeByte((byte)'F');
		byteout.writeByte(0);
		byteout.writeByte(1); // version 1.01
		byteout.writeByte(1);
		byteout.writeByte(0); // no density units, aspect ratio only
		writeWord(1);
		writeWord(1);
		byteout.writeByte(0); // no thumbnail
		byteout.writeByte(0);
	}

	private void writeDQT()
	{
		writeWord(0xFFDB);
		writeWord(132); // length: two tables of 1 + 64 bytes
		byteout.writeByte(0); // 8-bit table 0
		for (int i = 0; i < 64; i++)
		{
			byteout.writeByte((byte)YTable[ZigZag[i]]);
		}
		byteout.writeByte(1); // 8-bit table 1
		for (int i = 0; i < 64; i++)
		{
			byteout.writeByte((byte)UVTable[ZigZag[i]]);
		}
	}

	private void writeSOF0(int width, int height)
	{
		writeWord(0xFFC0);
		writeWord(17); // length
		byteout.writeByte(8); // sample precision
		writeWord(height);
		writeWord(width);
		byteout.writeByte(3); // components: id, sampling factors (1x1), quantisation table
		byteout.writeByte(1);
		byteout.writeByte(0x11);
		byteout.writeByte(0);
		byteout.writeByte(2);
		byteout.writeByte(0x11);
		byteout.writeByte(1);
		byteout.writeByte(3);
		byteout.writeByte(0x11);
		byteout.writeByte(1);
	}

	private void writeDHT()
	{
		writeWord(0xFFC4);
		int length = 2 + 4 * 17 + StdDCLuminanceValues.Length + StdACLuminanceValues.Length
			+ StdDCChrominanceValues.Length + StdACChrominanceValues.Length;
		writeWord(length);
		writeHuffmanTable(0x00, StdDCLuminanceBits, StdDCLuminanceValues);
		writeHuffmanTable(0x10, StdACLuminanceBits, StdACLuminanceValues);
		writeHuffmanTable(0x01, StdDCChrominanceBits, StdDCChrominanceValues);
		writeHuffmanTable(0x11, StdACChrominanceBits, StdACChrominanceValues);
	}

	// classAndId: high nibble 0 for DC, 1 for AC; low nibble the table number.
	private void writeHuffmanTable(int classAndId, byte[] bits, byte[] values)
	{
		byteout.writeByte((byte)classAndId);
		for (int i = 0; i < 16; i++)
		{
			byteout.writeByte(bits[i]);
		}
		for (int i = 0; i < values.Length; i++)
		{
			byteout.writeByte(values[i]);
		}
	}

	private void writeSOS()
	{
		writeWord(0xFFDA);
		writeWord(12); // length
		byteout.writeByte(3); // components: id, DC and AC table numbers
		byteout.writeByte(1);
		byteout.writeByte(0x00);
		byteout.writeByte(2);
		byteout.writeByte(0x11);
		byteout.writeByte(3);
		byteout.writeByte(0x11);
		byteout.writeByte(0); // spectral selection 0..63, no successive approximation
		byteout.writeByte(63);
		byteout.writeByte(0);
	}
}
