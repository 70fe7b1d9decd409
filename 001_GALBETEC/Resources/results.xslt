<?xml version="1.0" encoding="utf-8"?>
<!--
	Show Results: turns the active survey's results file into a page that lists the file's
	header and every stored result, sorted by identifier.
-->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="html" encoding="utf-8" indent="yes" />

	<xsl:template match="/results">
		<html>
			<head>
				<title>Results</title>
				<style type="text/css">
					body { font-family: Verdana, sans-serif; font-size: 10pt; }
					table { border-collapse: collapse; margin-bottom: 12pt; }
					th, td { border: 1px solid #999999; padding: 2pt 6pt; text-align: left; }
					th { background-color: #E0E0E0; }
				</style>
			</head>
			<body>
				<h1>Results</h1>
				<table>
					<tr><th>Survey</th><td><xsl:value-of select="identifier" /></td></tr>
					<tr><th>Currency</th><td><xsl:value-of select="currency" /></td></tr>
					<tr><th>Complete</th><td><xsl:value-of select="complete" /></td></tr>
					<tr><th>Uploaded</th><td><xsl:value-of select="uploaded" /></td></tr>
				</table>
				<table>
					<tr><th>Identifier</th><th>Type</th><th>Value</th></tr>
					<xsl:for-each select="items/*">
						<xsl:sort select="identifier" />
						<tr>
							<td><xsl:value-of select="identifier" /></td>
							<td><xsl:value-of select="type" /></td>
							<td>
								<xsl:value-of select="value" />
								<xsl:if test="currency != ''">
									<xsl:text> </xsl:text>
									<xsl:value-of select="currency" />
								</xsl:if>
							</td>
						</tr>
					</xsl:for-each>
				</table>
			</body>
		</html>
	</xsl:template>
</xsl:stylesheet>
