# Writes the test book's media: flag.bmp (a 4x2 24-bit BMP) and chime.wav (a short 8 kHz tone).
import math, struct, sys
d = sys.argv[1]
w, h = 4, 2
row = bytes([0, 0, 255] * 2 + [255, 255, 255] * 2)
pixels = row * h
with open(d + "/flag.bmp", "wb") as f:
    f.write(b"BM" + struct.pack("<IHHI", 54 + len(pixels), 0, 0, 54))
    f.write(struct.pack("<IiiHHIIiiII", 40, w, h, 1, 24, 0, len(pixels), 2835, 2835, 0, 0) + pixels)
samples = bytes(int(128 + 100 * math.sin(i * 2 * math.pi * 440 / 8000)) for i in range(800))
with open(d + "/chime.wav", "wb") as f:
    f.write(b"RIFF" + struct.pack("<I", 36 + len(samples)) + b"WAVEfmt ")
    f.write(struct.pack("<IHHIIHH", 16, 1, 1, 8000, 8000, 1, 8) + b"data" + struct.pack("<I", len(samples)) + samples)
