#!/usr/bin/env python3
"""Adds to LanguageResource.resx every language key that the app's .cs and .xaml files use and the
file lacks, with plain English text made from the key's words. Existing entries are kept as they are.

Run from anywhere:  python3 003_LorviVio/src/Resources/LanguageResources/make_resx.py
Keys come from: LanguageResource.X (C#, nameof too), {x:Static prefix:LanguageResource.X} (XAML),
[Description("X")] on enums whose descriptions are all keys (looked up at run time through
LanguageHelpers.Translate and the converters), Translate("X") / "X".Translate() literals, the title
and description literals given to PublishNotification, and the literals GetDescription() returns.
"""
import glob, html, os, re

HERE = os.path.dirname(os.path.abspath(__file__))
SRC = os.path.normpath(os.path.join(HERE, "..", ".."))
RESX = os.path.join(HERE, "LanguageResource.resx")
# Files that stay out of the build (see the csproj): another app's code and superseded copies.
SKIP = re.compile(r"(DevicesTab\.3\.xaml\.cs|DevicesTab\.2\.xaml|AddSmartDevicePage\.5\.xaml\.cs)$")
KEY = r"[A-Za-z_][A-Za-z0-9_]*"
NOT_KEYS = {"ResourceManager", "Culture"}
# Trailing words that name a key's place in the UI rather than its meaning.
UI_WORDS = {"Button", "Btn", "Text", "Label", "Lbl", "Title", "Heading", "Body", "Popup", "Description", "Desc", "Tts", "TTS"}


def sources():
    for path in sorted(glob.glob(os.path.join(SRC, "**", "*.*"), recursive=True)):
        if path.endswith((".cs", ".xaml")) and not SKIP.search(path):
            if re.search(r"Converters/ActionStatusFrame/\w+Converter\.cs$", path) and os.path.exists(path[:-3] + ".2.cs"):
                continue
            yield path, open(path, encoding="utf-8", errors="replace").read()


def call_args(text, start):
    """Top-level arguments of the call whose '(' is at text[start]."""
    depth, args, current, i = 0, [], "", start
    while i < len(text):
        c = text[i]
        if c in "([{":
            depth += 1
            if depth == 1:
                i += 1
                continue
        elif c in ")]}":
            depth -= 1
            if depth == 0:
                args.append(current.strip())
                return args
        elif c == "," and depth == 1:
            args.append(current.strip())
            current = ""
            i += 1
            continue
        elif c == '"':
            end = text.index('"', i + 1)
            current += text[i:end + 1]
            i = end + 1
            continue
        current += c
        i += 1
    return args


def collect():
    keys, placeholders = set(), {}
    for path, text in sources():
        keys.update(re.findall(r"\bLanguageResource\.(" + KEY + ")", text))
        keys.update(re.findall(r"(?:Translate|GetString)\(\s*\"(" + KEY + ")\"", text))
        keys.update(re.findall(r"\"(" + KEY + ")\"\.Translate\(", text))
        for m in re.finditer(r"\bPublishNotification\(", text):
            for arg in call_args(text, m.end() - 1)[1:3]:
                keys.update(re.findall(r"^\"(" + KEY + ")\"$", arg))
        for m in re.finditer(r"\bGetDescription\(\)\s*=>\s*\w+\s+switch\s*\{(.*?)\};", text, re.S):
            keys.update(re.findall(r"=>\s*\"(" + KEY + ")\"", m.group(1)))
        if path.endswith(".cs"):
            for m in re.finditer(r"^\s*(?:(?:public|internal|private)\s+)?enum\s+\w+[^{]*\{(.*?)\}", text, re.S | re.M):
                descriptions = re.findall(r"Description\(\"([^\"]*)\"\)", m.group(1))
                if descriptions and all(re.fullmatch(KEY, d) for d in descriptions):
                    keys.update(descriptions)
        # string.Format(LanguageResource.X, a, b): the text gets {0} {1}.
        for m in re.finditer(r"\bFormat\(", text):
            args = call_args(text, m.end() - 1)
            for n, arg in enumerate(args):
                found = re.fullmatch(r"(?:[\w.]*\.)?LanguageResource\.(" + KEY + ")", arg)
                if found:
                    placeholders[found.group(1)] = max(placeholders.get(found.group(1), 0), len(args) - n - 1)
                    break
    return keys - NOT_KEYS, placeholders


def words(key):
    parts = re.findall(r"[A-Z]+(?=[A-Z][a-z])|[A-Z]?[a-z]+|[A-Z]+|\d+", key)
    while len(parts) > 1 and parts[-1] in UI_WORDS:
        parts.pop()
    text = [p if (p.isupper() and len(p) > 1) or p.isdigit() else p.lower() for p in parts]
    text[0] = text[0][0].upper() + text[0][1:]
    return " ".join(text)


def main():
    keys, placeholders = collect()
    content = open(RESX, encoding="utf-8").read() if os.path.exists(RESX) else None
    existing = set(re.findall(r"<data name=\"(" + KEY + ")\"", content or ""))
    entries = ""
    for key in sorted(keys - existing, key=str.lower):
        value = words(key) + "".join(" {%d}" % i for i in range(placeholders.get(key, 0)))
        entries += '  <data name="%s" xml:space="preserve">\n    <value>%s</value>\n  </data>\n' % (key, html.escape(value, quote=False))
    if content is None:
        content = HEADER + "</root>\n"
    content = content.replace("</root>", entries + "</root>")
    open(RESX, "w", encoding="utf-8").write(content)
    print(f"{len(keys)} keys used, {len(keys - existing)} added, {len(existing - keys)} in the file but unused")


HEADER = """<?xml version="1.0" encoding="utf-8"?>
<root>
  <resheader name="resmimetype">
    <value>text/microsoft-resx</value>
  </resheader>
  <resheader name="version">
    <value>2.0</value>
  </resheader>
  <resheader name="reader">
    <value>System.Resources.ResXResourceReader, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value>
  </resheader>
  <resheader name="writer">
    <value>System.Resources.ResXResourceWriter, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value>
  </resheader>
"""

if __name__ == "__main__":
    main()
