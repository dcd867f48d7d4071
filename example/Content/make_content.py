#!/usr/bin/env python3
"""Writes the placeholder content of the example (this folder) and of the tests (tests/Content) as .xnb files.

MonoGame's ContentManager reads only .xnb; the Texture2D, SoundEffect, Song, Model and CustomAvatarAnimationData
layouts are small, so they are written here directly (uncompressed, DesktopGL). The Song's .ogg comes from oggenc
(Debian's vorbis-tools). Run: python3 example/Content/make_content.py
"""
import math, os, struct, subprocess, sys, wave

def u7(n):
    out = b""
    while n >= 0x80:
        out += bytes([(n & 0x7F) | 0x80]); n >>= 7
    return out + bytes([n])

def string(s):
    data = s.encode("utf-8")
    return u7(len(data)) + data

def f32(*values): return struct.pack("<%df" % len(values), *values)
def i32(*values): return struct.pack("<%di" % len(values), *values)

def xnb(path, readers, body, shared=b"", shared_count=0):
    data = u7(len(readers)) + b"".join(string(r) + i32(0) for r in readers) + u7(shared_count) + body + shared
    with open(path, "wb") as f:
        f.write(b"XNBd" + bytes([5, 1]) + struct.pack("<I", len(data) + 10) + data)

TEXTURE = "Microsoft.Xna.Framework.Content.Texture2DReader"

def texture(path, width, height, pixel):
    pixels = b"".join(bytes(pixel(x, y)) for y in range(height) for x in range(width))
    xnb(path, [TEXTURE], u7(1) + i32(0) + struct.pack("<III", width, height, 1) + i32(len(pixels)) + pixels)

def solid(rgba): return lambda x, y: rgba

def frames(size, colors):
    # a strip of square frames from left to right, each a coloured square with a white border
    return lambda x, y: (255, 255, 255, 255) if x % size in (0, size - 1) or y in (0, size - 1) else colors[x // size]

def dot(size):
    def pixel(x, y):
        d = math.hypot(x - size / 2 + 0.5, y - size / 2 + 0.5) / (size / 2)
        a = max(0, min(255, int(255 * (1 - d))))
        return (a, a, a, a)  # premultiplied, as SpriteBatch's AlphaBlend wants
    return pixel

def samples(seconds, frequency, rate=22050):
    count = int(seconds * rate)
    return b"".join(struct.pack("<h", int(12000 * math.sin(2 * math.pi * frequency * i / rate))) for i in range(count)), rate

def sound(path, seconds, frequency):
    data, rate = samples(seconds, frequency)
    header = struct.pack("<HHIIHHH", 1, 1, rate, rate * 2, 2, 16, 0)
    xnb(path, ["Microsoft.Xna.Framework.Content.SoundEffectReader"],
        u7(1) + i32(len(header)) + header + i32(len(data)) + data + i32(0, len(data), int(seconds * 1000)))

def song(path, seconds, frequency):
    base = os.path.splitext(path)[0]
    data, rate = samples(seconds, frequency)
    with wave.open(base + ".wav", "wb") as w:
        w.setnchannels(1); w.setsampwidth(2); w.setframerate(rate); w.writeframes(data)
    subprocess.run(["oggenc", "-Q", "-o", base + ".ogg", base + ".wav"], check=True)
    os.remove(base + ".wav")
    xnb(path, ["Microsoft.Xna.Framework.Content.SongReader", "Microsoft.Xna.Framework.Content.Int32Reader"],
        u7(1) + string(os.path.basename(base) + ".ogg") + u7(2) + i32(int(seconds * 1000)))

def cube(path, effect, dual=False):
    """A cube of side 1 around the origin: one bone, one mesh, one part, with the given effect."""
    faces = [((1, 0, 0), (0, 0, -1), (0, 1, 0)), ((-1, 0, 0), (0, 0, 1), (0, 1, 0)), ((0, 1, 0), (1, 0, 0), (0, 0, -1)),
             ((0, -1, 0), (1, 0, 0), (0, 0, 1)), ((0, 0, 1), (1, 0, 0), (0, 1, 0)), ((0, 0, -1), (-1, 0, 0), (0, 1, 0))]
    vertices, indices = b"", []
    for n, u, v in faces:
        base = len(indices) // 6 * 4
        for su, sv in ((-1, -1), (1, -1), (1, 1), (-1, 1)):
            p = [0.5 * (n[i] + su * u[i] + sv * v[i]) for i in range(3)]
            uv = ((su + 1) / 2, (1 - sv) / 2)
            vertices += f32(*p) + f32(*n) + f32(*uv) + (f32(*uv) if dual else b"")
        indices += [base, base + 1, base + 2, base, base + 2, base + 3]
    # position, normal, texture coordinate 0 (and 1): offset, format, usage, usage index
    elements = [(0, 2, 0, 0), (12, 2, 3, 0), (24, 1, 2, 0)] + ([(32, 1, 2, 1)] if dual else [])
    stride = 40 if dual else 32
    readers = ["Microsoft.Xna.Framework.Content.ModelReader", "Microsoft.Xna.Framework.Content.StringReader",
               "Microsoft.Xna.Framework.Content.VertexBufferReader", "Microsoft.Xna.Framework.Content.VertexDeclarationReader",
               "Microsoft.Xna.Framework.Content.IndexBufferReader", effect[0]]
    identity = f32(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1)
    body = (u7(1) + struct.pack("<I", 1) + u7(2) + string("Root") + identity + bytes([0]) + struct.pack("<I", 0)
            + i32(1) + u7(2) + string("Cube") + bytes([1]) + f32(0, 0, 0, math.sqrt(3) / 2) + u7(0) + i32(1)
            + i32(0, 24, 0, 12) + u7(0) + u7(1) + u7(2) + u7(3)
            + bytes([1]) + u7(0))
    index_data = struct.pack("<%dH" % len(indices), *indices)
    shared = (u7(3) + struct.pack("<II", stride, len(elements)) + b"".join(struct.pack("<IiiI", *e) for e in elements)
              + struct.pack("<I", 24) + vertices
              + u7(5) + bytes([1]) + i32(len(index_data)) + index_data
              + u7(6) + effect[1])
    xnb(path, readers, body, shared, 3)

WHITE, NONE = f32(1, 1, 1), string("")
BASIC = ("Microsoft.Xna.Framework.Content.BasicEffectReader", NONE + WHITE + f32(0, 0, 0) + WHITE + f32(16, 1) + bytes([0]))
ENVMAP = ("Microsoft.Xna.Framework.Content.EnvironmentMapEffectReader", NONE + NONE + f32(1) + f32(0, 0, 0) + f32(1) + WHITE + f32(0, 0, 0) + f32(1))
DUAL = ("Microsoft.Xna.Framework.Content.DualTextureEffectReader", NONE + NONE + WHITE + f32(1) + bytes([0]))

def avatar_animation(path, name, length_seconds, keyframes, expressions):
    """CustomAvatarAnimationData as stubs/CustomAvatarAnimation.cs reads it."""
    ticks = lambda s: struct.pack("<q", int(s * 10_000_000))
    body = u7(1) + string(name) + ticks(length_seconds) + i32(len(keyframes))
    for bone, time, matrix in keyframes:
        body += i32(bone) + ticks(time) + f32(*matrix)
    body += i32(len(expressions))
    for time, expression in expressions:
        body += ticks(time) + i32(*expression)
    xnb(path, ["CustomAvatarAnimation.CustomAvatarAnimationDataReader, ObneVio"], body)

def translation(x, y, z): return (1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, x, y, z, 1)

def main():
    here = os.path.dirname(os.path.abspath(__file__))
    colors = [(220, 40, 40, 255), (40, 200, 40, 255), (40, 80, 220, 255), (230, 200, 30, 255)]

    # the example's content
    texture(os.path.join(here, "Image.xnb"), 64, 64, lambda x, y: (x * 4, y * 4, 160, 255))
    texture(os.path.join(here, "Frames.xnb"), 128, 32, frames(32, colors))
    texture(os.path.join(here, "Particle.xnb"), 16, 16, dot(16))
    texture(os.path.join(here, "ButtonReleased.xnb"), 96, 32, solid((90, 90, 90, 255)))
    texture(os.path.join(here, "ButtonPressed.xnb"), 96, 32, solid((200, 60, 60, 255)))
    texture(os.path.join(here, "ButtonSelected.xnb"), 96, 32, solid((240, 200, 40, 255)))
    sound(os.path.join(here, "Beep.xnb"), 0.2, 880)
    song(os.path.join(here, "Song.xnb"), 2.0, 440)
    cube(os.path.join(here, "Cube.xnb"), BASIC)

    # the tests' content
    tests = os.path.join(here, "..", "..", "tests", "Content")
    os.makedirs(tests, exist_ok=True)
    texture(os.path.join(tests, "White.xnb"), 16, 16, solid((255, 255, 255, 255)))
    texture(os.path.join(tests, "Frames.xnb"), 64, 16, frames(16, colors))
    sound(os.path.join(tests, "Beep.xnb"), 0.1, 880)
    sound(os.path.join(tests, "Boop.xnb"), 0.1, 440)
    song(os.path.join(tests, "Song.xnb"), 1.0, 440)
    cube(os.path.join(tests, "Cube.xnb"), BASIC)
    cube(os.path.join(tests, "CubeEnvmap.xnb"), ENVMAP)
    cube(os.path.join(tests, "CubeDual.xnb"), DUAL, dual=True)
    avatar_animation(os.path.join(tests, "CustomWave.xnb"), "CustomWave", 1.0,
                     [(20, 0.0, translation(0, 1, 0)), (20, 0.5, translation(0, 2, 0)), (25, 0.5, translation(0, 3, 0))],
                     [(0.5, (3, 3, 3, 3, 3))])

if __name__ == "__main__":
    main()
